/// <summary>
/// The badge drawn over a store item (store prefs "bubbles").
/// </summary>
public enum BubbleType
{
	None,
	Star,
	Heart
}
