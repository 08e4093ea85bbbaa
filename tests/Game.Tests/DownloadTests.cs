using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Evrerel.Interface;
using Evrerel.Network;
using UnityEngine;
using Xunit;

public class DownloadTests
{
	[Fact]
	public void DownloadFileFetchesOnlyANewerCopy()
	{
		Home();
		using (var server = new Server())
		{
			string path = Path.Combine(World.Data, "download.txt");
			server.Serve("f.txt", Encoding.UTF8.GetBytes("hello"));
			Assert.Equal(DownloadFile.DownloadStatus.Success, Load(true, server.Address + "f.txt", path));
			Assert.Equal("hello", File.ReadAllText(path));
			// The second call sends If-Modified-Since and gets 304, so only one body was ever
			// sent.
			Assert.Equal(DownloadFile.DownloadStatus.NotModified, Load(true, server.Address + "f.txt", path));
			Assert.Equal(1, server.Sent);

			// A failed download leaves the earlier file untouched.
			Assert.Equal(DownloadFile.DownloadStatus.Failed, Load(false, server.Address + "missing.txt", path));
			Assert.Equal("hello", File.ReadAllText(path));
		}
	}

	[Fact]
	public void NewQuotesReloadThePacksAndABrokenFileIsRefused()
	{
		Home();
		string bundled = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "QuotesAndroid.json"));
		string local = Path.Combine(World.Data, "QuotesAndroid.json");
		int reloads = 0;
		DataManager.QuotesReloadedEvent onReload = () => Interlocked.Increment(ref reloads);
		DataManager.Instance.OnQuotesReloaded += onReload;
		using (var server = new Server())
			try
			{
				WTQUtils.serverAddress = server.Address;
				Action<string> download = text => {
					server.Serve(WTQUtils.QuotesFile, Encoding.UTF8.GetBytes(text));
					// Taken before the download so the wait is for this download's reload; without
					// one, Until gives up after its 1000 frames.
					int before = reloads;
					DataManager.Instance.DownloadQuotesJSON();
					Until(() => reloads > before);
				};
				download(bundled.Replace("\"Proverbs\"", "\"Sayings\""));
				Assert.Equal("Sayings", DataManager.Instance.GetPackTitle(2));

				// Cut-off JSON: the title and the local copy stay as they were.
				download("{\"Quotes\":[{\"id\":2,");
				Assert.Equal("Sayings", DataManager.Instance.GetPackTitle(2));
				Assert.Contains("\"Sayings\"", File.ReadAllText(local));

				// A file whose last quote lacks a key is refused whole, not taken up to that quote.
				int last = bundled.LastIndexOf("\"origin\"");
				// 8 is the length of "origin" with its quotes, so exactly that key is renamed.
				download(bundled.Substring(0, last) + "\"source\"" + bundled.Substring(last + 8));
				Assert.Equal("Sayings", DataManager.Instance.GetPackTitle(2));
				Assert.Contains("\"Sayings\"", File.ReadAllText(local));

				download(bundled);
				Assert.Equal("Proverbs", DataManager.Instance.GetPackTitle(2));
			}
			finally
			{
				DataManager.Instance.OnQuotesReloaded -= onReload;
				// Back to the closed port the start-up downloads use.
				WTQUtils.serverAddress = "http://127.0.0.1:9/";
			}
	}

	[Fact]
	public void NewPricesApplyAndAFileLackingAKeyIsRefused()
	{
		Home();
		string bundled = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "PricesAndroid.json"));
		string local = Path.Combine(World.Data, "PricesAndroid.json");
		using (var server = new Server())
		{
			Action<string> download = text => {
				server.Serve(WTQUtils.PricesFile, Encoding.UTF8.GetBytes(text));
				int sent = server.Sent;
				DataManager.Instance.DownloadPricesJSON();
				// A body sent only means the file left the server; the sleep and frames below let
				// it be written and its callback run.
				Until(() => server.Sent > sent);
				// The callback is queued once the file is in place.
				Thread.Sleep(300);
				Commands.Frames(0.1f);
			};
			WTQUtils.serverAddress = server.Address;
			try
			{
				download(bundled.Replace("\"goldTime\": 90", "\"goldTime\": 60"));
				Assert.Equal(60, DataManager.goldTime);

				// A file lacking a required key is refused whole: none of its values, and the local copy kept.
				download(bundled.Replace("\"goldTime\": 90", "\"goldTime\": 45").Replace("\"winGoldBig\": 10,", ""));
				Assert.Equal(60, DataManager.goldTime);
				Assert.Contains("\"goldTime\": 60", File.ReadAllText(local));
			}
			finally
			{
				// Serves the bundled prices again so later tests see goldTime 90.
				download(bundled);
				WTQUtils.serverAddress = "http://127.0.0.1:9/";
			}
		}
	}

	[Fact]
	public void TheBackgroundZipIsExtractedAndShown()
	{
		Home();
		// An archive that cannot be read ends its extraction without reporting it finished.
		string broken = Path.Combine(World.Data, "broken.zip");
		File.WriteAllText(broken, "not a zip");
		bool finished = false;
		ThreadedExtractor.Extract(broken, Path.Combine(World.Data, "broken"), ThreadedExtractor.ExtractMode.FolderMode, () => finished = true);
		Thread.Sleep(300);
		Commands.Frames(0.1f);
		Assert.False(finished);

		var zip = new MemoryStream();
		using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
			for (int i = 1; i <= 3; i++)
				using (var entry = archive.CreateEntry("fon_(16_9)_0" + i + ".png").Open())
					entry.Write(Png(10 * i, 20 * i));
		var background = World.Scene.mainScreen.GetChild<SpriteBase>("Background");
		using (var server = new Server())
			try
			{
				server.Serve("WTQ/fon_(16_9).zip", zip.ToArray());
				WTQUtils.serverAddress = server.Address;
				WTQUtils.DownloadBackgrounds();
				Until(() => background.ScaledUVSize() == new Vector2(30, 60));
			}
			finally
			{
				WTQUtils.serverAddress = "http://127.0.0.1:9/";
			}
		Assert.Equal(1, PlayerPrefs.GetInt("ExtractedBackgrounds", 0));
		Assert.True(File.Exists(Path.Combine(World.Data, "fon_(16_9)_02.png")));
		Assert.Equal(new Vector2(30, 60), background.ScaledUVSize());
	}

	// The start's own downloads (to the closed port) write the same files and call back: they must be over first.
	static void Home()
	{
		World.Home();
		Thread.Sleep(300);
		Commands.Frames(0.1f);
	}

	// Runs frames while downloads go on, for up to 10 s.
	internal static void Until(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++)
		{
			Thread.Sleep(10);
			Commands.Frames(0.05f);
		}
	}

	// A PNG header of the given size, which is all the engine stand-in reads.
	static byte[] Png(int width, int height)
	{
		var png = new List<byte> { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13 };
		png.AddRange(Encoding.ASCII.GetBytes("IHDR"));
		// Width and height as 4-byte big-endian with only the low two bytes set, so sizes up to
		// 65535.
		png.AddRange(new byte[] { 0, 0, (byte)(width >> 8), (byte)width, 0, 0, (byte)(height >> 8), (byte)height, 8, 6, 0, 0, 0 });
		return png.ToArray();
	}

	static DownloadFile.DownloadStatus Load(bool withDate, string url, string path)
	{
		// Null until the callback runs; if it never does, result.Value throws after Until gives
		// up.
		DownloadFile.DownloadStatus? result = null;
		if (withDate)
			DownloadFile.LoadWithDate(new Uri(url), path, status => result = status, false);
		else
			DownloadFile.LoadWithCheck(new Uri(url), path, status => result = status, false);
		Until(() => result.HasValue);
		return result.Value;
	}
}
