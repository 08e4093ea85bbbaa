/*
 * Copies owned pack IDs between WTQPlayer and the CloudData stream; the merging constructor keeps
 * each pack owned on either side.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Packs the player owns (WTQPlayer.availablePacks). Fields: Int32 count, then Int32 pack IDs.
/// </summary>
public class PacksBoughtData : CloudData
{
	public HashSet<int> packs = new HashSet<int>();

	public PacksBoughtData()
	{
	}

	public PacksBoughtData(PacksBoughtData cloud, PacksBoughtData local)
	{
		packs = new HashSet<int>(cloud.packs);
		packs.UnionWith(local.packs);
	}

	public void FromPlayer()
	{
		packs = new HashSet<int>(WTQPlayer.Instance.availablePacks);
	}

	public void ToPlayer()
	{
		WTQPlayer.Instance.availablePacks = new HashSet<int>(packs);
	}

	protected override void Write(BinaryWriter writer)
	{
		// The count comes first so that Read knows how many IDs follow.
		writer.Write(packs.Count);
		foreach (int id in packs) {
			writer.Write(id);
		}
	}

	protected override void Read(BinaryReader reader)
	{
		// Clearing first makes a read replace the set; duplicate IDs in the stream collapse.
		packs.Clear();
		int n = reader.ReadInt32();
		for (int i = 0; i < n; i++) {
			packs.Add(reader.ReadInt32());
		}
	}
}
