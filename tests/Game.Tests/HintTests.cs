/*
 * Drives a pack 2 level through the hint screen. It checks the hint 2 price label, that the timer
 * keeps running there, that hint 2 charges its price and places the tapped letter, and that the
 * price then rises. It also checks that an empty purse starts no hint and leads to the shop, and
 * how GetHintPrice caps uses and prices pack 1.
 */
using System;
using Xunit;

public class HintTests
{
	static int Price(int uses)
	{
		// The price grows by priceMultiplier per use with the exponent capped at five, so a state
		// with 9 uses of hint 2 still costs Price(5).
		return (int)(DataManager.hintBasePrice[1] * Math.Pow(DataManager.priceMultiplier, Math.Min(5, uses)));
	}

	[Fact]
	public void HintPriceRisesWithUseAndHint2FixesTheTappedLetter()
	{
		World.Home();
		int id = SolveTests.OpenLevel();
		var game = GameManager.Instance;
		var player = WTQPlayer.Instance;
		player.AddGold(100);
		// Slot 1 of m_hints is hint 2's use count, the value its price is built from.
		int uses = game.gameState.m_hints[1];
		var hint2 = World.Scene.hintScreen.transform.Find("Hint2Button").GetComponent<HintButton>();
		World.Run("tap Button_Hint");
		Assert.Equal(Localization.Localize("PRICE") + ": " + Price(uses), hint2.price.Text);
		Assert.True(World.Scene.hintScreen.transform.Find("Hint3Button/inactiveimage").gameObject.activeSelf);
		// The timer keeps running on the hint screen.
		float time = game.gameState.time;
		World.Run("wait 2");
		Assert.True(game.gameState.time > time + 1.5f);

		int gold = player.gold;
		World.Run("tap Hint2Button");
		Assert.Equal(gold - Price(uses), player.gold);
		Assert.Equal(2, game.hintState);
		// Hint 2 takes the tapped key as the real letter and puts it in place.
		string real = SolveTests.Real(id);
		char letter = SolveTests.Wrong(real).real;
		World.Run("tap " + letter + "_key");
		Assert.Equal(0, game.hintState);
		Assert.Equal(Glyph.GlyphState.Solved, game.glyphState(letter));
		// Quote and origin are joined and upper-cased as in Real, so each position must show the
		// letter exactly where the real text has it.
		string shown = (game.quoteString + game.originString).ToUpper();
		for (int j = 0; j < real.Length; j++)
			Assert.Equal(real[j] == letter, shown[j] == letter);

		World.Run("tap Button_Hint");
		Assert.Equal(Localization.Localize("PRICE") + ": " + Price(uses + 1), hint2.price.Text);
		// Without enough coins no hint starts and the dialog leads to the shop.
		player.AddGold(-player.gold);
		World.Run("tap Hint1Button");
		Assert.Equal(0, game.hintState);
		World.Run("tap OkButton");
		Assert.Equal(Interface.ViewState.ShopScreen, Interface.state);

		var fresh = new GameState(DataManager.Instance.GetQuote(id), 1);
		fresh.SetUsedHint(1, 9);
		Assert.Equal(Price(5), fresh.GetHintPrice(2));
		Assert.Equal(DataManager.hintBasePrice[2], fresh.GetHintPrice(3));
		// Pack 1 prices hint 2 at zero; the finally puts pack 2 back for later tests.
		GameManager.currentPack = 1;
		try {
			Assert.Equal(0, fresh.GetHintPrice(2));
		} finally {
			GameManager.currentPack = 2;
		}
		World.Home();
	}
}
