using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// One row of a search list as the provider describes it.
	/// </summary>
	public class SearchItem
	{
		public string Title;
		public string Comment;
		public Texture Icon;
		public bool IsAccessible;
	}
}
