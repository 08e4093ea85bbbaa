using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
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
		/// <summary>
		/// These attributes let InsertAll leave Id to SQLite.
		/// </summary>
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
			// Captured locals, not literals, so the query translator has to read closure values,
			// and the apostrophe has to reach SQL intact.
			string text = "it's";
			int min = 2;
			Assert.Equal(3, db.Table<Note>().Where(n => n.Text == text).First().Score);
			// Score > 2 keeps 3 and 5, in rising score order.
			Assert.Equal(new[] { "it's", "c" }, db.Table<Note>().Where(n => n.Score > min).OrderBy(n => n.Score).Select(n => n.Text).ToArray());
			// The ? placeholder takes the text as a parameter, apostrophe included.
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
		// The out folder does not exist yet; UnzipFile has to create it.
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
		// The Hebrew run and the number after it are laid out right to left: letters reversed, 12
		// put ahead of them with its digits still in order.
		Assert.Equal("abc 12 \u05D2\u05D1\u05D0 def", BidiConvert.Instance.Convert("abc \u05D0\u05D1\u05D2 12 def"));
		// Seen initial, lam-alef as one final ligature, meem alone.
		Assert.Equal("\uFEB3\uFEFC\uFEE1", Arabic.process("\u0633\u0644\u0627\u0645"));
		// A fatha between two behs: initial beh, the fatha, final beh.
		Assert.Equal("\uFE91\u064E\uFE90", Arabic.process("\u0628\u064E\u0628"));
	}

	[Fact]
	public void SearchTakesTheTextLiterallyAndEachMaterialIsUpdatedOnce()
	{
		// Read as a regex, "(fr" is an unbalanced pattern; here it must match only as plain text.
		Assert.True(Utils.SearchFunction("Solar (free) edition", "(fr"));
		Assert.False(Utils.SearchFunction("Solar free edition", "(fr"));

		var root = new GameObject("Painted");
		var child = new GameObject("Child");
		child.transform.parent = root.transform;
		// One renderer on the root and one on the child: each material is counted once, so 2.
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
		// Every store ID of the catalogue, joined by single spaces.
		Assert.Equal("wtq.pack1_managed wtq.pack2_managed wtq.pack3_managed", store.TotalStoreString);

		// An item listed twice at the top level: the second replaces the first in place.
		var twice = new StoreProvider();
		// It has no billing hooked, which its finalizer would unhook.
		System.GC.SuppressFinalize(twice);
		var item = (System.Collections.IDictionary)MiniJSON.Json.Deserialize("{\"inappID\":\"pack1\",\"storeIDs\":[\"wtq.pack1_managed\"]}");
		twice.AddStoreEntry(item, -1);
		twice.AddStoreEntry(item, -1);
		// Index 0, not 1: the second entry replaced the first rather than being appended.
		Assert.Equal(0, twice.GetEntryIndexByInAppID("pack1"));
		Assert.Equal(-1, twice.GetStoreEntryByIndex(0).parentIndex);
	}

	class Rows : ListControl
	{
		public float space = 100;
		/// <summary>
		/// 30 rows at 100 each give 3000 units of content.
		/// </summary>
		public override int ItemCount(int section) { return 30; }
		public override float GetItemSpace(int section, int index) { return space; }
		public override Control CreateItem(int section, int index) { return new GameObject("Row" + index).AddComponent<Control>(); }
	}

	static T Add<T>(string name) where T : Control
	{
		World.Home();
		var go = new GameObject(name);
		// Kept inactive while set up, so the control's enable-time setup already sees its anchors
		// and mouse control.
		go.SetActive(false);
		go.transform.parent = World.Scene.transform;
		var control = go.AddComponent<T>();
		control.Anchor = new[] { Control.anchor.BOTH_SIDE, Control.anchor.BOTH_SIDE };
		control.mouseControl = true;
		go.SetActive(true);
		// Half a second of frames so the list lays out its first rows.
		Commands.Frames(0.5f);
		return control;
	}

	[Fact]
	public void ListControlScrollsWithADrag()
	{
		var list = Add<Rows>("Rows");
		try
		{
			Assert.NotNull(list.GetItem(0, 0));
			// An 800-unit drag over 100-unit rows moves at least 8 rows on, and row 0 is released.
			World.Run("drag 360 200 360 1000");
			Assert.True(list.FirstVisibleItem.Value >= 8);
			Assert.Null(list.GetItem(0, 0));
		}
		finally
		{
			Object.Destroy(list.gameObject);
			Commands.Frames(0.1f);
		}
	}

	[Fact]
	public void ListControlScrollsToAnItemAndKeepsItWhenTheContentIsReset()
	{
		var list = Add<Rows>("Rows");
		try
		{
			list.ScrollToItem(0, 20, true);
			Commands.Frames(3);
			Assert.Equal(20, list.FirstVisibleItem.Value);
			// Rows from 25 on are asked for again; the view stays on row 20, further down than one view length.
			list.ResetContent(0, 25);
			Commands.Frames(3);
			Assert.Equal(20, list.FirstVisibleItem.Value);
			// Taller rows: row 20 moves down and the view follows it.
			list.space = 120;
			list.SimpleResetContent();
			Commands.Frames(3);
			Assert.Equal(20, list.FirstVisibleItem.Value);
		}
		finally
		{
			Object.Destroy(list.gameObject);
			Commands.Frames(0.1f);
		}
	}

	class Roll : CurveRoll
	{
		public int clicked = -1;
		// Three items; the places past the last one stay empty.
		public override Control CreateItem(int index) { return index < 3 ? new GameObject("RollItem" + index).AddComponent<Control>() : null; }
		/// <summary>
		/// Places spread along x, 300 units per unit of progress, all at height 40.
		/// </summary>
		public override Vector2 CurveOffset(float progress) { return new Vector2(progress * 300, 40); }
		public override Vector2 CurveSize(float progress) { return new Vector2(40, 40); }
		public override void OnItemClick(int index) { clicked = index; }
	}

	[Fact]
	public void CurveRollClickReachesAnItemWhenPlacesPastTheEndAreEmpty()
	{
		var roll = Add<Roll>("Roll");
		try
		{
			World.Run("tap RollItem1");
			Assert.Equal(1, roll.clicked);
		}
		finally
		{
			Object.Destroy(roll.gameObject);
			Commands.Frames(0.1f);
		}
	}

	// Every row the same plain entry; other answers are defaults.
	public class SearchRows : DispatchProxy
	{
		protected override object Invoke(MethodInfo method, object[] args)
		{
			if (method.Name == "GetSearchItem")
				return new SearchItem { Title = "row" };
			// Value types get their default, void and reference types null.
			return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? System.Activator.CreateInstance(method.ReturnType) : null;
		}
	}

	static ListItem Row(Transform list)
	{
		var row = new GameObject("Row");
		row.transform.parent = list;
		row.AddComponent<Button>();
		foreach (string name in new[] { "title", "comment" })
			new GameObject(name).AddComponent<SpriteText>().transform.parent = row.transform;
		return row.AddComponent<ListItem>();
	}

	[Fact]
	public void SearchListReusesAParkedRowAfterAnotherListWithParkedRowsIsGone()
	{
		_ = World.Scene;
		var view = new GameObject("SearchView").AddComponent<SearchView>();
		var gone = new GameObject("GoneList").AddComponent<SearchList>();
		var kept = new GameObject("KeptList").AddComponent<SearchList>();
		gone.searchProvider = kept.searchProvider = DispatchProxy.Create<ISearchProvider, SearchRows>();
		try
		{
			// Rows scrolled out of each list are parked for reuse; then one list goes, with its rows.
			gone.WillItemDestroy(Row(gone.transform), 0, 0);
			var parked = Row(kept.transform);
			kept.WillItemDestroy(parked, 0, 1);
			Object.Destroy(gone.gameObject);
			Commands.Frames(0.1f);
			// The kept list must hand back its own parked row, not the one destroyed with the
			// other list.
			Assert.Same(parked, kept.CreateItem(0, 0));
		}
		finally
		{
			Object.Destroy(view.gameObject);
			Object.Destroy(kept.gameObject);
			Commands.Frames(0.1f);
		}
	}

	[Fact]
	public void DispatcherRunsTheRestOfABatchWhenOneActionThrows()
	{
		_ = World.Scene;
		Dispatcher.EnsureDispatcher();
		bool ran = false;
		Dispatcher.Add(() => { throw new System.InvalidOperationException("failed action"); });
		// Queued after the throwing action; it must still run in the same batch.
		Dispatcher.Add(() => ran = true);
		Commands.Frames(0.1f);
		Assert.True(ran);
	}

	[Fact]
	public void TextureLoaderGoesOnToTheNextTextureAfterAnUnload()
	{
		_ = World.Scene;
		string file = Path.Combine(Application.dataPath, "Resources", "Textures", "background", "fon_(16_9)_01.png");
		var loader = new QLoader();
		// The same file at two sizes is two separate load items.
		var first = new TextureLoadItem(file, 512);
		Texture2D unloaded = null, second = null;
		loader.Load(first, (item, t) => unloaded = t);
		loader.Load(new TextureLoadItem(file, 256), (item, t) => second = t);
		Engine.Frame();
		// The first one's data has arrived; it is unloaded before its texture is ready.
		loader.Unload(first);
		Commands.Frames(0.2f);
		// The unloaded item's callback never runs, yet the queue goes on to the next.
		Assert.Null(unloaded);
		Assert.NotNull(second);
	}
}
