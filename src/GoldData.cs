using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Gold per device (WTQPlayer.goldForDevice). Fields: Int32 count, then per device String id and
/// Int32 gold.
/// </summary>
public class GoldData : CloudData
{
	public Dictionary<string, int> goldForDevice = new Dictionary<string, int>();

	public GoldData()
	{
	}

	/// <summary>
	/// Union of the devices; a device on both sides keeps the larger value, as ResaveGold does.
	/// </summary>
	public GoldData(GoldData cloud, GoldData local)
	{
		goldForDevice = new Dictionary<string, int>(cloud.goldForDevice);
		foreach (KeyValuePair<string, int> p in local.goldForDevice) {
			int v;
			goldForDevice[p.Key] = goldForDevice.TryGetValue(p.Key, out v) ? Math.Max(v, p.Value) : p.Value;
		}
	}

	public void FromPlayer()
	{
		goldForDevice = new Dictionary<string, int>(WTQPlayer.Instance.goldForDevice);
	}

	public void ToPlayer()
	{
		WTQPlayer.Instance.goldForDevice = new Dictionary<string, int>(goldForDevice);
		WTQPlayer.Instance.GoldChanged();
	}

	protected override void Write(BinaryWriter writer)
	{
		writer.Write(goldForDevice.Count);
		foreach (KeyValuePair<string, int> p in goldForDevice) {
			writer.Write(p.Key);
			writer.Write(p.Value);
		}
	}

	protected override void Read(BinaryReader reader)
	{
		goldForDevice.Clear();
		int n = reader.ReadInt32();
		for (int i = 0; i < n; i++) {
			goldForDevice[reader.ReadString()] = reader.ReadInt32();
		}
	}
}
