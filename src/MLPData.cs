using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Multiplayer counts per device (WTQPlayer.MLPForDevice: x played, y won, z hints). Fields: Int32
/// count, then per device String id and Single x, y, z.
/// </summary>
public class MLPData : CloudData
{
	public Dictionary<string, Vector3> MLPForDevice = new Dictionary<string, Vector3>();

	public MLPData()
	{
	}

	/// <summary>
	/// Union of the devices; a device on both sides keeps the larger of each count.
	/// </summary>
	public MLPData(MLPData cloud, MLPData local)
	{
		MLPForDevice = new Dictionary<string, Vector3>(cloud.MLPForDevice);
		foreach (KeyValuePair<string, Vector3> p in local.MLPForDevice) {
			Vector3 v;
			if (MLPForDevice.TryGetValue(p.Key, out v)) {
				MLPForDevice[p.Key] = new Vector3(Mathf.Max(v.x, p.Value.x), Mathf.Max(v.y, p.Value.y), Mathf.Max(v.z, p.Value.z));
			} else {
				MLPForDevice[p.Key] = p.Value;
			}
		}
	}

	public void FromPlayer()
	{
		MLPForDevice = new Dictionary<string, Vector3>(WTQPlayer.Instance.MLPForDevice);
	}

	public void ToPlayer()
	{
		WTQPlayer.Instance.MLPForDevice = new Dictionary<string, Vector3>(MLPForDevice);
	}

	protected override void Write(BinaryWriter writer)
	{
		writer.Write(MLPForDevice.Count);
		foreach (KeyValuePair<string, Vector3> p in MLPForDevice) {
			writer.Write(p.Key);
			writer.Write(p.Value.x);
			writer.Write(p.Value.y);
			writer.Write(p.Value.z);
		}
	}

	protected override void Read(BinaryReader reader)
	{
		MLPForDevice.Clear();
		int n = reader.ReadInt32();
		for (int i = 0; i < n; i++) {
			MLPForDevice[reader.ReadString()] = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
		}
	}
}
