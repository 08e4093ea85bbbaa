/*
 * Checks that the player and game center singletons exist and that loading quote 2006 makes it
 * current, single-player, unsolved and in process.
 */
using Xunit;

public class SingletonTests
{
	[Fact]
	public void SingletonsStartAndAQuoteLoadsIntoASinglePlayerGame()
	{
		Assert.NotNull(WTQPlayer.Instance);
		Assert.NotNull(GameCenterManager.Instance);
		GameManager.Instance.LoadQuoteToSinglePlayerGame(2006);
		Assert.Equal(2006, GameManager.Instance.curGameQuoteID);
		Assert.False(GameManager.Instance.multiplayer);
		Assert.False(GameManager.Instance.QuoteSolved);
		Assert.Equal(QuoteState.QuoteInProcess, WTQPlayer.Instance.GetQuoteState(2006));
	}
}
