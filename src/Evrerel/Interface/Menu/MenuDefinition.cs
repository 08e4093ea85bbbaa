namespace Evrerel.Interface.Menu
{
	/// <summary>
	/// A whole menu as an IMenuProvider hands it out.
	/// </summary>
	public class MenuDefinition
	{
	}
}
