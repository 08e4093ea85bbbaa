using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CloudTests
{
	[Fact]
	public void SavedGamesOfOneDeviceMergeIntoTheSamePlayerOnAnother()
	{
		World.Home();
		var player = WTQPlayer.Instance;
		// The start signed in through Play Games.
		Assert.True(player.GCLoggedIn);
		Assert.Equal(Social.localUser.id, PlayerPrefs.GetString("GCID"));

		// This device solves a quote and earns coins; each save also goes to the saved games.
		const int quote = 1008;
		player.GetGameState(quote);
		player.MarkLevelAsSolved(quote);
		CloudManager.SaveQuotesForPack(1);
		player.AddGold(3);
		int gold = player.gold;

		// The same player on another device: its own coins, the quote not solved there.
		player.goldForDevice = new Dictionary<string, int> { { "another device", 4 } };
		player.AddGameState(quote, new GameState(DataManager.Instance.GetQuote(quote), 1));
		CloudManager.Instance.LoadSavedGames();
		Assert.Equal(gold + 4, player.gold);
		Assert.Equal(QuoteState.QuoteGuessed, player.GetQuoteState(quote));
	}
}
