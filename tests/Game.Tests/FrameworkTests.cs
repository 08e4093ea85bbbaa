using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Evrerel;
using Evrerel.Interface;
using Evrerel.SQLite;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
	public class Note
	{
		[SQLite.PrimaryKey, SQLite.AutoIncrement] public int Id { get; set; }
		public string Text { get; set; }
		public int Score { get; set; }
	}

	[Fact]
	public void RowsAreWrittenAndReadBackThroughTheSQLiteWrapper()
	{
		using (var db = SQLiteFactory.Instance.CreateConnection(Path.Combine(World.Data, "framework.db")))
		{
			db.Execute("CREATE TABLE Note (Id INTEGER PRIMARY KEY AUTOINCREMENT, Text TEXT, Score INTEGER)");
			db.InsertAll(new[] { new Note { Text = "it's", Score = 3 }, new Note { Text = "b", Score = 1 }, new Note { Text = "c", Score = 5 } });
			string text = "it's";
			int min = 2;
			Assert.Equal(3, db.Table<Note>().Where(n => n.Text == text).First().Score);
			Assert.Equal(new[] { "it's", "c" }, db.Table<Note>().Where(n => n.Score > min).OrderBy(n => n.Score).Select(n => n.Text).ToArray());
			Assert.Single(db.Query<Note>("SELECT * FROM Note WHERE Text = ?", text));
		}
	}

	[Fact]
	public void ZipUnpacksAGzipFileAndAZipArchive()
	{
		string dir = Path.Combine(World.Data, "zip");
		Directory.CreateDirectory(dir);
		string gz = Path.Combine(dir, "a.gz");
		using (var gzip = new GZipStream(File.Create(gz), CompressionMode.Compress))
			gzip.Write(Encoding.UTF8.GetBytes("gzipped"));
		Zip.UnzipFile(gz, Path.Combine(dir, "out", "a.txt"));
		Assert.Equal("gzipped", File.ReadAllText(Path.Combine(dir, "out", "a.txt")));

		string zip = Path.Combine(dir, "b.zip");
		using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
		using (var entry = new StreamWriter(archive.CreateEntry("sub/b.txt").Open()))
			entry.Write("zipped");
		Zip.ExtractFiles(zip, Path.Combine(dir, "out"));
		Assert.Equal("zipped", File.ReadAllText(Path.Combine(dir, "out", "sub", "b.txt")));
	}

	[Fact]
	public void RightToLeftTextIsReorderedAndShaped()
	{
		Assert.Equal("abc 12 \u05D2\u05D1\u05D0 def", BidiConvert.Instance.Convert("abc \u05D0\u05D1\u05D2 12 def"));
		// Seen initial, lam-alef as one final ligature, meem alone.
		Assert.Equal("\uFEB3\uFEFC\uFEE1", Arabic.process("\u0633\u0644\u0627\u0645"));
		// A fatha between two behs: initial beh, the fatha, final beh.
		Assert.Equal("\uFE91\u064E\uFE90", Arabic.process("\u0628\u064E\u0628"));
	}

	[Fact]
	public void SearchTakesTheTextLiterallyAndEachMaterialIsUpdatedOnce()
	{
		Assert.True(Utils.SearchFunction("Solar (free) edition", "(fr"));
		Assert.False(Utils.SearchFunction("Solar free edition", "(fr"));

		var root = new GameObject("Painted");
		var child = new GameObject("Child");
		child.transform.parent = root.transform;
		root.AddComponent<MeshRenderer>().material = new Material(null);
		child.AddComponent<MeshRenderer>().material = new Material(null);
		int updates = 0;
		Utils.UpdateMaterialRecursively(root.transform, material => updates++);
		Assert.Equal(2, updates);
		Object.Destroy(root);
	}

	[Fact]
	public void StoreProviderReadsItsCatalogue()
	{
		_ = World.Scene;
		var store = StoreProvider.Instance;
		store.LoadStorePrefs();
		Assert.Equal(2, store.GetTabCount());
		Assert.Equal("Packs", store.GetTabTitle(0));
		Assert.Equal(2, store.GetItemsCount(0, 0));
		Assert.Equal("pack3", store.GetStoreItem(1, 0, 0).inappID);
		Assert.Equal("wtq.pack1_managed wtq.pack2_managed wtq.pack3_managed", store.TotalStoreString);

		// An item listed twice at the top level: the second replaces the first in place.
		var twice = new StoreProvider();
		var item = (System.Collections.IDictionary)MiniJSON.Json.Deserialize("{\"inappID\":\"pack1\",\"storeIDs\":[\"wtq.pack1_managed\"]}");
		twice.AddStoreEntry(item, -1);
		twice.AddStoreEntry(item, -1);
		Assert.Equal(0, twice.GetEntryIndexByInAppID("pack1"));
		Assert.Equal(-1, twice.GetStoreEntryByIndex(0).parentIndex);
	}

	class Rows : ListControl
	{
		public override int ItemCount(int section) { return 30; }
		public override float GetItemSpace(int section, int index) { return 100; }
		public override Control CreateItem(int section, int index) { return new GameObject("Row" + index).AddComponent<Control>(); }
	}

	[Fact]
	public void ListControlScrollsWithADrag()
	{
		World.Home();
		var go = new GameObject("Rows");
		go.SetActive(false);
		go.transform.parent = World.Scene.transform;
		var list = go.AddComponent<Rows>();
		list.Anchor = new[] { Control.anchor.BOTH_SIDE, Control.anchor.BOTH_SIDE };
		list.mouseControl = true;
		go.SetActive(true);
		try
		{
			Commands.Frames(0.5f);
			Assert.NotNull(list.GetItem(0, 0));
			World.Run("drag 360 200 360 1000");
			Assert.True(list.FirstVisibleItem.Value >= 8);
			Assert.Null(list.GetItem(0, 0));
		}
		finally
		{
			Object.Destroy(go);
			Commands.Frames(0.1f);
		}
	}
}
