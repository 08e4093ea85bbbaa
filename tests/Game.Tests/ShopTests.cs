/*
 * Buys a coin pack in the shop with the billing plugin reset and priced. It checks that unpaid
 * taps show the price but add no coins, and that a paid tap adds the pack's gold once and updates
 * the coin panel.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
	[Fact]
	public void AnUnpaidPurchaseAddsNoCoinsAndAPaidOneAddsThePackOnce()
	{
		World.Home();
		var player = WTQPlayer.Instance;
		var pack1 = World.Scene.shopScreen.packs[0];
		GooglePlayBillingPlugin.Reset();
		GooglePlayBillingPlugin.SetPrice("wtq.pack1_managed", "$0.99");
		try {
			int gold = player.gold;
			// The first tap may only ask for the price (no price came at launch); the second buys.
			World.Run("tap CoinPanel", "tap pack1", "tap pack1");
			Assert.Equal("$0.99", pack1.price.Text);
			Assert.Equal(gold, player.gold);

			GooglePlayBillingPlugin.AnswerNextPurchaseAsPaid("wtq.pack1_managed");
			World.Run("tap pack1");
			Assert.Equal(gold + DataManager.packGold[0], player.gold);
			Assert.Equal(player.gold.ToString(), World.Scene.coinPanel.coinValue.Text);
			World.Run("tap pack1");
			Assert.Equal(gold + DataManager.packGold[0], player.gold);
			World.Run("back");
			Assert.Equal(Interface.ViewState.MainMenu, Interface.state);
		} finally {
			// Reset again so the price and paid answer stay out of other tests.
			GooglePlayBillingPlugin.Reset();
		}
	}
}
