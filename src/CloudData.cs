using System.IO;
using UnityEngine;

/// <summary>
/// Common framing of the cloud-save records GoldData, MLPData, SocialData and PacksBoughtData:
/// Int16 version, then the record's own fields.
/// </summary>
public abstract class CloudData
{
	const short formatVersion = 1;

	protected abstract void Write(BinaryWriter writer);
	protected abstract void Read(BinaryReader reader);

	public byte[] GetBytes()
	{
		using (MemoryStream m = new MemoryStream()) {
			using (BinaryWriter writer = new BinaryWriter(m)) {
				writer.Write(formatVersion);
				Write(writer);
			}
			return m.ToArray();
		}
	}

	public void LoadBytes(byte[] valBytes)
	{
		using (BinaryReader reader = new BinaryReader(new MemoryStream(valBytes))) {
			// On an unknown version the record keeps its values.
			if (reader.ReadInt16() != formatVersion) {
				Debug.Log("Version error!");
				return;
			}
			Read(reader);
		}
	}
}
