/// <summary>
/// How a store item is unlocked (store prefs "unlocks").
/// </summary>
public enum UnlockMode
{
	None,
	Buy,
	Facebook,
	Twitter,
	Subscribe
}
