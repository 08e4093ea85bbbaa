using Xunit;

public class BrowseTests
{
	[Fact]
	public void LevelScreenOpensOnlyTheLevelsItsRuleAllowsAndBackReturnsHome()
	{
		World.Home();
		World.Run("back");
		Assert.Equal(Interface.ViewState.MainMenu, Interface.state);
		// The training pack fills slots 6 and 7, which stay empty in the 6-quote pack 2.
		World.Run("tap Button_SINGLEPLAYER", "tap 0", "tap Button_BACK", "tap 1");
		Assert.Equal("Proverbs", World.Scene.levelScreen.transform.Find("Title(Clone)").GetComponent<Evrerel.Interface.SpriteText>().Text);
		var ids = DataManager.Instance.PackQuoteIDs(2);
		int open = ids.FindIndex(id => WTQPlayer.Instance.GetQuoteState(id) != QuoteState.QuoteGuessed);
		// The level after the first unsolved one is locked.
		foreach (int slot in new[] { open + 1, 7 }) {
			World.Run("tap " + slot);
			Assert.Equal(Interface.ViewState.LevelMenu, Interface.state);
		}
		World.Run("tap " + open);
		Assert.Equal(ids[open], GameManager.Instance.curGameQuoteID);
		World.Run("back", "tap Button_LEVELSELECT", "tap Button_BACK", "tap Button_BACK");
		Assert.Equal(Interface.ViewState.MainMenu, Interface.state);
	}
}
