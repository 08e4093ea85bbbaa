using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public class MultiplayerTests
{
	static object Call(string method, object arg)
	{
		return typeof(GameCenterManager).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { arg });
	}

	// A packet from the opponent, made by the game's own serializer.
	static void Receive(params object[] pairs)
	{
		var dict = new Dictionary<string, object>();
		for (int i = 0; i < pairs.Length; i += 2)
			dict[(string)pairs[i]] = pairs[i + 1];
		GameCenterManager.Instance.OnRealTimeMessageReceived(true, "opponent", (byte[])Call("SerializeDictionary", dict));
	}

	// The last packet sent to the room, as the Play Games stand-in logs it.
	static Dictionary<string, object> LastSent(StringWriter log)
	{
		MatchCollection sent = Regex.Matches(log.ToString(), @"SendMessageToAll \S+ \d+ bytes: (\w+)");
		return (Dictionary<string, object>)Call("DeserializeDictionary", Convert.FromHexString(sent[sent.Count - 1].Groups[1].Value));
	}

	[Fact]
	public void AMatchFromTheMenuPlaysTheSentLevelAnswersHintsAndEndsMirrored()
	{
		World.Home();
		var game = GameManager.Instance;
		var player = WTQPlayer.Instance;
		var log = new StringWriter();
		TextWriter stderr = Console.Error;
		Console.SetError(log);
		try {
			// A single-player visit of the hint screen first: hint 3 must still work in the match.
			SolveTests.OpenLevel();
			World.Run("tap Button_Hint");
			World.Home();
			player.AddGold(DataManager.hintBasePrice[2]);

			World.Run("tap Button_MULTIPLAYER");
			for (int i = 0; i < 100 && Interface.state != Interface.ViewState.GameScreen; i++) {
				Thread.Sleep(50);
				Commands.Frames(0.1f);
			}
			Assert.True(game.multiplayer);
			string screen = World.Run("show");
			Assert.Contains("Button_RESIGN", screen);
			Assert.Contains(DataManager.Instance.GetPackTitle(GameManager.currentPack), screen);
			Assert.Equal(PacketType.PacketLevel, LastSent(log)["type"]);

			World.Run("wait 1", "tap Message(Clone)", "tap Button_Hint", "tap Hint3Button");
			Assert.Equal(PacketType.PacketHintRequest, LastSent(log)["type"]);

			// The opponent as the first player: its level and seed give the same board here.
			Receive("type", PacketType.PacketLevel, "levelid", 2003, "packid", 2, "seed", 77);
			Assert.Equal(2003, game.curGameQuoteID);
			Assert.Equal(new GameState(DataManager.Instance.GetQuote(2003), 77).quoteString, game.quoteString);

			Receive("type", PacketType.PacketHintRequest);
			Dictionary<string, object> answer = LastSent(log);
			Assert.Equal(PacketType.PacketHintResponce, answer["type"]);
			Assert.Equal(game.quoteString, answer["hintstring"]);

			// A win by solve there is a loss by solve here.
			int gold = player.gold;
			Receive("type", PacketType.PacketGameFinished, "game_state_code", MLPGameState.WinBySolve);
			Assert.Equal(MLPGameState.LoseBySolve, game.mlpState);
			Assert.Equal(gold + DataManager.loseMultiplayerGold, player.gold);
			World.Run("wait 1", "tap MessageWithCoins(Clone)");
			Assert.Equal(Interface.ViewState.MainMenu, Interface.state);
		} finally {
			Console.SetError(stderr);
		}
	}
}
