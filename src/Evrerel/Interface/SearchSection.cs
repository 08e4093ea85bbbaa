namespace Evrerel.Interface
{
	/// <summary>
	/// One section of a search list as the provider describes it.
	/// </summary>
	public class SearchSection
	{
		public string Title;
	}
}
