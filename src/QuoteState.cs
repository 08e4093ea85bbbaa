/// <summary>
/// Progress of one quote, stored as an Int32 in level files (LevelData.cs). 0 is also the value of a
/// fresh LevelData, so a level never opened reads as not started under any of its four names.
/// </summary>
public enum QuoteState
{
	QuoteIsNull = -1,
	QuoteNotStarted = 0,
	QuoteNoState = QuoteNotStarted,
	QuoteNew = QuoteNotStarted,
	QuoteUnknown = QuoteNotStarted,
	QuoteInProcess = 1,
	QuoteGuessed = 2
}
