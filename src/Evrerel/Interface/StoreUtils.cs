using System.IO;
using UnityEngine;

namespace Evrerel.Interface
{
	public static class StoreUtils
	{
		/// <summary>
		/// Gives child the parent's color when it differs.
		/// </summary>
		public static void ColorizeIfUpdated(Colored parent, Colored child)
		{
			if (child.color != parent.color)
				child.color = parent.color;
		}

		/// <summary>
		/// src may be relative to streamingAssetsPath ("Store/x.json") or a full path.
		/// </summary>
		public static void CopyFileFromStreamingAssets(string src, string dst)
		{
			Utils.CopyFileFromStreamingAssets(Path.Combine(Application.streamingAssetsPath, src), dst);
		}

		/// <summary>
		/// A JSON [r, g, b, a] list of 0-255 integers, as in styles.json.
		/// </summary>
		public static Color ToColor(object o)
		{
			return Styles.ColorFromList(o).Value;
		}
	}
}
