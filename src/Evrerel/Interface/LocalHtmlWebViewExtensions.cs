/*
 * Copies the HTML resources listed in html.txt from StreamingAssets into an HTML folder under the
 * temporary cache, then loads pages from there into a WebView. The static constructor forces a
 * full copy the first time the class is used, and each public load or read call copies again only
 * if the folder is missing.
 */
using System;
using System.IO;
using UnityEngine;

namespace Evrerel.Interface
{
	public static class LocalHtmlWebViewExtensions
	{
		static LocalHtmlWebViewExtensions()
		{
			PrepareLocalHtmlData(true);
		}
		
		public static string LocalHtmlPath(this WebView webView)
		{
			return Path.Combine(Application.temporaryCachePath, "HTML");
		}
		
		/// <summary>
		/// Converts the cache folder path to an absolute file URI; the receiver is not used, so
		/// callers inside the class pass null.
		/// </summary>
		public static string LocalHtmlUrl(this WebView webView)
		{
			var uri = new Uri(LocalHtmlPath(null));
			return uri.AbsoluteUri;
		}
		
		public static bool LoadLocalURL(this WebView webView, string url)
		{
			bool ok = true;
			PrepareLocalHtmlData(false);
			ok = webView.LoadURL(url);
			return ok;
		}
		
		/// <summary>
		/// Writes the markup to a randomly named .html file in the cache folder and loads it
		/// through the folder's URI; a failed write returns false without loading.
		/// </summary>
		public static bool LoadHtmlStringWithLocalHtmlResources(this WebView webView, string htmlString)
		{
			bool ok = true;
			PrepareLocalHtmlData(false);
			var filename = Path.ChangeExtension(Path.GetRandomFileName(), "html");
			var localHtmlPath = LocalHtmlPath(null);
			var fullPath = Path.Combine(localHtmlPath, filename);
			try { Utils.WriteAllText(fullPath, htmlString); } catch { ok = false; }
			if (ok) {
				var localHtmlUrl = LocalHtmlUrl(null);
				var url = Path.Combine(localHtmlUrl, filename);
				ok = webView.LoadURL(url);
			}
			return ok;
		}
		
		/// <summary>
		/// Reads the given path as it stands and returns null if reading fails.
		/// </summary>
		public static string ReadTextLocalHtmlResource(this WebView webView, string path)
		{
			PrepareLocalHtmlData(false);
			string text = null;
			try { text = Utils.ReadAllText(path); } catch { }
			return text;
		}
		
		private static void PrepareLocalHtmlData(bool force)
		{
			var localHtmlPath = LocalHtmlPath(null);
			if (!force && Directory.Exists(localHtmlPath)) {
				return;
			}
			Directory.CreateDirectory(localHtmlPath);
			
			var list = Utils.LoadTextFromStreamingAssets(Path.Combine(Application.streamingAssetsPath, "html.txt"));
			// Each non-empty line is a relative path, copied from StreamingAssets/HTML to the same
			// relative path in the cache, with subfolders created as needed.
			var lines = list.Split('\n');
			foreach (var line in lines) {
				if (string.IsNullOrEmpty(line)) continue;
				
				var srcPath = Path.Combine(Path.Combine(Application.streamingAssetsPath, "HTML"), line);
				var dstPath = Path.Combine(localHtmlPath, line);
				var dirName = Path.GetDirectoryName(dstPath);
				if (!string.IsNullOrEmpty(dirName)) Directory.CreateDirectory(dirName);
				File.WriteAllBytes(dstPath, Utils.LoadBinaryFromStreamingAssets(srcPath));
			}
		}
	}
}
