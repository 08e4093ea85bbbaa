using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Evrerel.Interface;
using UnityEngine;
using Xunit;

public class SolveTests
{
	/// <summary>
	/// Opens the first unsolved level of pack 2 through the level screen; returns its quote id.
	/// </summary>
	internal static int OpenLevel()
	{
		var ids = DataManager.Instance.PackQuoteIDs(2);
		int index = ids.FindIndex(id => WTQPlayer.Instance.GetQuoteState(id) != QuoteState.QuoteGuessed);
		World.Run("tap Button_SINGLEPLAYER", "tap 1", "tap " + index);
		Assert.Equal(ids[index], GameManager.Instance.curGameQuoteID);
		// The puzzle is laid out in cells from the first opening on.
		var glyphs = World.Scene.gameScreen.transform.Find("PuzzleString").GetComponent<PuzzleString>().glyphs;
		Assert.True(glyphs[1].GetComponent<SpriteGlyph>().get_position().x > glyphs[0].GetComponent<SpriteGlyph>().get_position().x);
		return ids[index];
	}

	internal static string Real(int id)
	{
		var quote = DataManager.Instance.GetQuote(id);
		return (quote.quote + quote.origin).ToUpper();
	}

	/// <summary>
	/// The first misplaced letter: the key showing it and the key it should be.
	/// </summary>
	internal static (char shown, char real) Wrong(string real)
	{
		string shown = (GameManager.Instance.quoteString + GameManager.Instance.originString).ToUpper();
		int k = Enumerable.Range(0, real.Length).First(j => char.IsLetter(real[j]) && shown[j] != real[j]);
		return (shown[k], real[k]);
	}

	[Fact]
	public void HalfDoneQuoteKeepsItsLettersLeadsAndTimeThroughSaveAndReopen()
	{
		World.Home();
		int id = OpenLevel();
		var game = GameManager.Instance;
		string real = Real(id);
		var (shown, letter) = Wrong(real);
		World.Run("tap " + shown + "_key", "tap " + letter + "_key", "hold " + letter + "_key 2");
		Assert.Equal(Glyph.GlyphState.Fixed, game.glyphState(letter));
		// A fixed letter can be neither selected nor swapped.
		string quote = game.quoteString;
		int leads = game.leadCount;
		World.Run("tap " + letter + "_key");
		Assert.False(game.hasSelectedChar);
		shown = Wrong(real).shown;
		World.Run("tap " + shown + "_key", "tap " + letter + "_key", "tap " + shown + "_key");
		Assert.Equal(quote, game.quoteString);
		Assert.Equal(leads, game.leadCount);

		World.Run("back", "tap Button_LEVELSELECT");
		var saved = new PackQuotesData();
		saved.LoadBytes(CloudManager.LoadByteArrayForKey("PQ_2"));
		var state = saved.processValue[id];
		Assert.Equal(quote, state.quoteString);
		Assert.Equal(leads, state.leads);
		Assert.Equal(Glyph.GlyphState.Fixed, state.keyState(letter));
		Assert.True(state.time > 8);
		Assert.Equal(state.time, WTQPlayer.Instance.GetQuoteTime(id));
		// The half-done quote's time is not counted as time spent solving.
		Assert.Equal(WTQPlayer.Instance.GetTotalTime(), WTQPlayer.Instance.GetTotalSolvedTime());

		World.Home();
		OpenLevel();
		Assert.Equal(quote, game.quoteString);
		Assert.Equal(leads, game.leadCount);
		Assert.True(game.gameState.time >= state.time);
		World.Home();
	}

	[Fact]
	public void AWordLongerThanALineIsBrokenOntoTheNextLine()
	{
		World.Home();
		OpenLevel();
		var puzzle = World.Scene.gameScreen.transform.Find("PuzzleString").GetComponent<PuzzleString>();
		string word = new string('A', puzzle.rowLength + 2);
		// Laid out on a worker, so that a layout that never ends fails the test.
		Assert.True(Task.Run(() => puzzle.UpdateStrings("TO " + word, "")).Wait(5000));
		Func<int, Control> cell = i => puzzle.glyphs[i].GetComponent<Control>();
		// The word starts a fresh line, fills it, and its last two letters start the next one.
		Assert.Equal(0, cell(3).BorderMin.x);
		Assert.True(cell(3).BorderMax.y > cell(0).BorderMax.y);
		Assert.Equal(0, cell(3 + puzzle.rowLength).BorderMin.x);
		Assert.True(cell(3 + puzzle.rowLength).BorderMax.y > cell(3).BorderMax.y);
		World.Home();
	}

	[Fact]
	public void SolvedQuotePaysThePricesFileRewardsAndIsStoredAsSolved()
	{
		World.Home();
		var player = WTQPlayer.Instance;
		int gold = player.gold;
		bool firstToday = player.lastGameWon.Date != DateTime.Now.Date;
		int id = OpenLevel();
		var game = GameManager.Instance;
		string real = Real(id);
		// Past goldTime and within silverTime: the medium time reward.
		World.Run("wait 100");
		for (int i = 0; i < 30 && !game.QuoteSolved; i++) {
			var (shown, letter) = Wrong(real);
			World.Run("tap " + shown + "_key", "tap " + letter + "_key");
		}
		Assert.True(game.QuoteSolved);
		Assert.InRange(game.timer(), DataManager.goldTime + 1, DataManager.silverTime);

		var expected = new List<CoinsAdd>();
		if (firstToday)
			expected.Add(new CoinsAdd(DataManager.dailyGold, Localization.Localize("ADD_COINS_DAILY")));
		if (player.PackSolved(2))
			expected.Add(new CoinsAdd(DataManager.winPackGold, Localization.Localize("ADD_COINS_PACK")));
		expected.Add(new CoinsAdd(DataManager.winGoldMed, Localization.Localize("ADD_COINS_SOLVED_MEDIUM")));
		Assert.Equal(expected, game.coinsearned);
		Assert.Equal(gold + expected.Sum(c => c.amount), player.gold);
		Assert.Equal(expected.Count, World.Run("show").Split("AddCoinsString").Length - 1);
		Assert.Equal(QuoteState.QuoteGuessed, player.GetQuoteState(id));
		var saved = new PackQuotesData();
		saved.LoadBytes(CloudManager.LoadByteArrayForKey("PQ_2"));
		Assert.Equal(game.leadCount, saved.solvedValue[id].gs.leads);

		World.Run("tap MessageWithCoins(Clone)");
		Assert.Equal(Interface.ViewState.LevelMenu, Interface.state);
		var icon = World.Scene.levelScreen.transform.Find("PageScroller/PageActive/" + DataManager.Instance.PackQuoteIDs(2).IndexOf(id));
		Assert.True(icon.Find("Solved").gameObject.activeSelf);
		Assert.Equal(game.leadCount.ToString(), icon.Find("Leads").GetComponent<Evrerel.Interface.SpriteText>().Text);
		World.Home();
	}

	[Fact]
	public void ARussianPackFromTheServerPlaysOnItsOwnKeysAndLetters()
	{
		World.Home();
		// An English level first: its keyboard is the one the Russian level replaces.
		OpenLevel();
		World.Home();
		string bundled = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "QuotesAndroid.json"));
		int reloads = 0;
		DataManager.QuotesReloadedEvent onReload = () => Interlocked.Increment(ref reloads);
		DataManager.Instance.OnQuotesReloaded += onReload;
		// The downloaded copy takes the server's date, which runs ahead of the clock: each download here starts
		// afresh, and none is left behind for another test.
		string downloaded = Path.Combine(World.Data, "QuotesDownloaded.json");
		using (var server = new Server())
		{
			Action<string> download = text => {
				File.Delete(downloaded);
				server.Serve(WTQUtils.QuotesFile, Encoding.UTF8.GetBytes(text));
				int before = reloads;
				DataManager.Instance.DownloadQuotesJSON();
				DownloadTests.Until(() => reloads > before);
			};
			try
			{
				WTQUtils.serverAddress = server.Address;
				download(bundled.Replace("\"Quotes\": [", "\"Quotes\": [{\"id\": 9, \"order\": -1, \"lang\": \"ru\", \"price\": 0, \"title\": \"Russian\", " +
					"\"quotes\": [{\"id\": 9001, \"order\": 0, \"text\": \"Йой и кок\", \"origin\": \"Кай\"}]},"));
				World.Run("tap Button_SINGLEPLAYER", "tap 0", "tap 0");
				// The English keys of the level before are gone.
				var keys = World.Scene.gameScreen.transform.Find("Keyboard").GetComponent<Keyboard>().keys;
				Assert.Equal(new Alphabet("ru").letters.OrderBy(c => c), keys.Keys.OrderBy(c => c));

				string real = Real(9001);
				for (int i = 0; i < 30 && !GameManager.Instance.QuoteSolved; i++) {
					var (shown, letter) = Wrong(real);
					World.Run("tap " + shown + "_key", "tap " + letter + "_key");
				}
				Assert.True(GameManager.Instance.QuoteSolved);
				// Each capital is drawn from the atlas column of its small letter.
				var glyphs = World.Scene.gameScreen.transform.Find("PuzzleString").GetComponent<PuzzleString>().glyphs
					.Select(g => g.GetComponent<SpriteGlyph>()).ToList();
				Assert.Contains(glyphs, g => g.text == 'Й');
				foreach (var capital in glyphs.Where(g => char.IsUpper(g.text)))
					Assert.Equal(glyphs.First(g => g.text == char.ToLower(capital.text)).uv_left, capital.uv_left);
			}
			finally
			{
				World.Home();
				download(bundled);
				File.Delete(downloaded);
				DataManager.Instance.OnQuotesReloaded -= onReload;
				WTQUtils.serverAddress = "http://127.0.0.1:9/";
			}
		}
	}
}
