/// <summary>
/// A store item's life: not bought, bought with its content not installed yet, installed. Saved in
/// PlayerPrefs as its int value.
/// </summary>
public enum StoreItemState
{
	Stored,
	StoreItemBought,
	Installed
}
