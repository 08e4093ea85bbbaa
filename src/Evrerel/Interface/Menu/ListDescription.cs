namespace Evrerel.Interface.Menu
{
	/// <summary>
	/// Describes one list of a menu (IMenuDescription.Lists).
	/// </summary>
	public class ListDescription
	{
	}
}
