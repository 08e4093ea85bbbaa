/*
 * Tries to buy pack 4 one coin short, cancels with the exact price, then confirms. It checks that
 * gold drops to zero, the level menu opens and the pack survives a reload from local storage.
 */
using Xunit;

public class UnlockTests
{
	[Fact]
	public void APackIsBoughtOnlyForItsPriceAndStaysBoughtAfterReload()
	{
		World.Home();
		var player = WTQPlayer.Instance;
		var dialog = World.Scene.dialog;
		const int nature = 4; // slot 3 of the first pack page
		int price = DataManager.Instance.GetPackPrice(nature);
		Assert.DoesNotContain(nature, player.availablePacks);
		player.AddGold(price - 1 - player.gold);
		World.Run("tap Button_SINGLEPLAYER", "tap 3");
		Assert.Contains("\"Nature\" for " + price, dialog.MessageText.Text);
		World.Run("tap OkButton");
		Assert.Equal(Localization.Localize("INSUFFICIENT_COINS_MESSAGE"), dialog.MessageText.Text);
		World.Run("tap CancelButton");
		player.AddGold(1);
		World.Run("tap 3", "tap CancelButton");
		Assert.Equal(price, player.gold);
		Assert.DoesNotContain(nature, player.availablePacks);

		World.Run("tap 3", "tap OkButton");
		Assert.Equal(0, player.gold);
		Assert.Equal(Interface.ViewState.LevelMenu, Interface.state);
		// Clearing first means only the reload can bring the pack back.
		player.availablePacks.Clear();
		player.LoadPlayerFromLocal();
		Assert.Contains(nature, player.availablePacks);
		World.Home();
	}
}
