using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// Shows a web page. This build has no embedded browser, so the page opens through
	/// Application.OpenURL.
	/// </summary>
	public class WebView : Control
	{
		public bool LoadURL(string url)
		{
			Application.OpenURL(url);
			return true;
		}
	}
}
