using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void BundledQuotesAndPricesLoad()
	{
		var data = DataManager.Instance;
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, data.PacksIDs);
		Assert.Equal("Training pack", data.GetPackTitle(data.GetPackIDByIndex(0)));
		Assert.Equal(30, data.GetPackPrice(3));
		Assert.Equal("Know thyself.", data.GetQuote(3002).quote);
		Assert.Equal(new[] { 15, 10, 5 }, DataManager.hintBasePrice);
		Assert.Equal(90, DataManager.goldTime);
	}

	[Fact]
	public void BrokenLocalQuotesAreReplacedByTheBundledOnes()
	{
		Assert.Equal(5, DataManager.Instance.PacksCount);
		string local = Path.Combine(Application.persistentDataPath, WTQUtils.QuotesFileLocal);
		File.WriteAllText(local, "{\"Quotes\": broken");
		// The constructor is not public, hence nonPublic true. The first launch deletes the
		// unparsable local file; the next one still gets all 5 bundled packs.
		var launch = (DataManager)Activator.CreateInstance(typeof(DataManager), true);
		Assert.False(File.Exists(local));
		launch = (DataManager)Activator.CreateInstance(typeof(DataManager), true);
		Assert.Equal(5, launch.PacksCount);
	}
}
