/*
 * Swaps two letters, pauses and resumes a pack 2 level with its quote unchanged. It then checks
 * that the level screen marks it in process with the same leads and shows the saved time as
 * minutes and seconds.
 */
using System.Linq;
using Evrerel.Interface;
using Xunit;

public class PauseTests
{
	[Fact]
	public void PausedLevelResumesAsItWasAndShowsItsLeadsAndTimeOnTheLevelScreen()
	{
		World.Home();
		var ids = DataManager.Instance.PackQuoteIDs(2);
		int index = ids.IndexOf(SolveTests.OpenLevel());
		var game = GameManager.Instance;
		// Only letters still in Default state are tapped, so the two taps make a swap that counts
		// as a lead.
		var keys = game.quoteString.ToUpper().Where(c => char.IsLetter(c) && game.glyphState(c) == Glyph.GlyphState.Default).Distinct();
		World.Run("tap " + keys.First() + "_key", "tap " + keys.Last() + "_key", "tap Button_PAUSE");
		Assert.Equal(Interface.ViewState.PauseMenu, Interface.state);
		string quote = game.quoteString;
		int leads = game.leadCount;
		Assert.True(leads > 0);
		World.Run("tap Button_RESUME");
		Assert.Equal(Interface.ViewState.GameScreen, Interface.state);
		Assert.Equal(quote, game.quoteString);

		World.Run("back", "tap Button_LEVELSELECT");
		Assert.Equal(Interface.ViewState.LevelMenu, Interface.state);
		var player = WTQPlayer.Instance;
		Assert.Equal(QuoteState.QuoteInProcess, player.GetQuoteState(ids[index]));
		Assert.Equal(leads, player.GetQuoteLeads(ids[index]));
		float time = player.GetQuoteTime(ids[index]);
		// The saved time may trail the running timer by up to a tenth of a second.
		Assert.InRange(time, game.gameState.time - 0.1f, game.gameState.time);
		var icon = World.Scene.levelScreen.transform.Find("PageScroller/PageActive/" + index);
		Assert.True(icon.Find("InProcess").gameObject.activeSelf);
		Assert.Equal(leads.ToString(), icon.Find("Leads").GetComponent<SpriteText>().Text);
		// Two-digit minutes and seconds: 75.4 s shows as 01:15.
		Assert.Equal(((int)time / 60).ToString("D2") + ":" + ((int)time % 60).ToString("D2"), icon.Find("Time").GetComponent<SpriteText>().Text);
		World.Home();
	}
}
