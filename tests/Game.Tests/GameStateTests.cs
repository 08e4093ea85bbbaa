/*
 * Checks that two GameStates built from the same quote and seed scramble alike, differ from the
 * quote, and are solved once every substitute is correct.
 */
using Xunit;

public class GameStateTests
{
	[Fact]
	public void ScrambleFollowsTheSeedAndIsSolvedOnceEveryLetterIsInPlace()
	{
		var quote = new QuoteItem(0, 2003, "All that glitters is not gold.", "Proverb", "en");
		var state = new GameState(quote, 7);
		Assert.Equal(state.quoteString, new GameState(quote, 7).quoteString);
		Assert.NotEqual(quote.quote, state.quoteString);
		Assert.False(state.solved);
		state.MakeAllCorrectSubstitutes();
		Assert.Equal(quote.quote, state.quoteString);
		Assert.True(state.solved);
	}
}
