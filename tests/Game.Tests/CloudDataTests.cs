using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CloudDataTests
{
	[Fact]
	public void SavedRecordsComeBackAfterReloadAndAMergeKeepsBothDevices()
	{
		var player = WTQPlayer.Instance;
		player.AddGold(7);
		player.AddPack(2);
		player.MLPPlayed += 1;
		// Saving writes the records that LoadPlayerFromLocal reads back below, after memory is
		// wiped.
		CloudManager.SaveMLP();
		int gold = player.gold, played = player.MLPPlayed;

		// Lose what is in memory, as a restart does, and load it back.
		player.goldForDevice = new Dictionary<string, int>();
		player.availablePacks.Clear();
		player.MLPForDevice = new Dictionary<string, Vector3>();
		player.LoadPlayerFromLocal();
		Assert.Equal(gold, player.gold);
		Assert.Contains(2, player.availablePacks);
		Assert.Equal(played, player.MLPPlayed);

		var cloud = new GoldData();
		cloud.goldForDevice["another device"] = 5;
		var local = new GoldData();
		local.FromPlayer();
		// The merge keeps an entry per device: the cloud-only device keeps its 5, and this device
		// keeps its local count.
		var merged = new GoldData(cloud, local);
		Assert.Equal(5, merged.goldForDevice["another device"]);
		Assert.Equal(local.goldForDevice[player.deviceID], merged.goldForDevice[player.deviceID]);
	}
}
