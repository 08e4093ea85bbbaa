/*
 * Opens the pack screen and checks that dragging left turns the scroller to page 1 and dragging
 * right turns it back.
 */
using UnityEngine;
using Xunit;

public class UiTests
{
	[Fact]
	public void TapReachesTheButtonAndADragTurnsThePage()
	{
		World.Home();
		World.Run("tap Button_SINGLEPLAYER");
		var packs = World.Scene.packScreen;
		Assert.True(packs.gameObject.activeSelf);
		var scroller = packs.transform.Find("PageScroller").GetComponent<PageScroller>();
		Assert.Equal(0, scroller.CurrentPage);
		World.Run("drag 600 640 100 640");
		Assert.Equal(1, scroller.CurrentPage);
		World.Run("drag 100 640 600 640");
		Assert.Equal(0, scroller.CurrentPage);
		World.Home();
	}
}
