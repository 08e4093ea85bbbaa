// Stand-in for UnityEngine (not the real engine, which is not rebuilt): WWW reads file:// addresses and downloads http(s):// ones with HttpClient in the background.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		byte[] data;
		string failure;

		public WWW(string url)
		{
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(url.Substring("file://".Length));
				if (File.Exists(path))
					data = File.ReadAllBytes(path);
				else
					failure = "Couldn't open file " + path;
				done = true;
			}
			else
				Task.Run(() => Download(url));
		}

		async Task Download(string url)
		{
			try
			{
				using (HttpResponseMessage r = await client.GetAsync(url))
				{
					if (r.IsSuccessStatusCode)
						data = await r.Content.ReadAsByteArrayAsync();
					else
						failure = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			done = true;
		}

		public bool isDone { get { return done; } }

		// Null on success.
		public string error { get { return done ? failure : null; } }

		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }

		public string text
		{
			get
			{
				using (StreamReader r = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
					return r.ReadToEnd();
			}
		}

		public Texture2D texture { get { return new Texture2D("", bytes); } }

		/// <summary>
		/// Always null in this stub; Unity's WWW loads the downloaded bundle.
		/// </summary>
		public AssetBundle assetBundle { get { return null; } }

		public void Dispose() { }
	}
}
