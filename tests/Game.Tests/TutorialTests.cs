/*
 * Walks the quote 1001 tutorial through its message steps. It checks that leaving saves the synced
 * step and that the arrow points at the E key. While it waits, other keys, holds and the hint
 * button must be refused, and tapping E and then O finishes it and solves the quote.
 */
using System.Threading;
using Evrerel.Interface;
using Xunit;

public class TutorialTests
{
	// A step moves on about 1 s of real time after it is done (Tutorial uses DateTime.Now).
	static void Done()
	{
		// Sleeping 1.1 s passes that delay on the real clock; the wait then runs game frames so
		// the step change is handled.
		Thread.Sleep(1100);
		World.Run("wait 1");
	}

	[Fact]
	public void Quote1001TutorialStepsThroughItsActionsAndRefusesOtherKeys()
	{
		World.Home();
		World.Run("tap Button_SINGLEPLAYER", "tap 0", "tap 0");
		var tutorial = TutorialManager.Instance.GetTutorialByQuote(1001);
		var layer = World.Scene.tutorialLayer;
		var game = GameManager.Instance;
		Assert.Equal(Localization.Localize("TUTORIAL_01_01"), layer.MainMessage.MessageText.Text);
		Assert.Equal("Te bo er net te bo", game.quoteString);
		for (int i = 0; i < 5; i++) {
			World.Run("tap Message(Clone)");
			Done();
		}
		Assert.Equal(Localization.Localize("TUTORIAL_01_06"), layer.MainMessage.MessageText.Text);
		// Progress up to the last synced step is saved with the level.
		World.Run("back");
		var saved = new PackQuotesData();
		saved.LoadBytes(CloudManager.LoadByteArrayForKey("PQ_1"));
		Assert.Equal(4, saved.processValue[1001].tutorialCommand);
		World.Run("tap Button_RESUME", "tap Message(Clone)");
		Assert.Equal(CommandState.CommandWait, tutorial.state);
		var key = World.Scene.gameScreen.transform.Find("Keyboard/E_key").GetComponent<Control>();
		// The vertical arrow's x must lie within one unit of the E key's x.
		Assert.Equal(key.get_position().x, layer.vArrow.get_position().x, 1f);

		World.Run("tap O_key", "hold O_key 2", "tap Button_Hint");
		Assert.False(game.hasSelectedChar);
		Assert.Equal(Glyph.GlyphState.Default, game.glyphState('O'));
		Assert.Equal(Interface.ViewState.GameScreen, Interface.state);
		World.Run("tap E_key");
		Assert.Equal('E', game.selectedChar);
		Done();
		World.Run("tap Message(Clone)", "tap O_key");
		Assert.False(game.QuoteSolved);
		Done();
		Assert.Equal(CommandState.Finished, tutorial.state);
		Assert.True(game.QuoteSolved);
		Assert.Equal(QuoteState.QuoteGuessed, WTQPlayer.Instance.GetQuoteState(1001));
		World.Home();
	}
}
