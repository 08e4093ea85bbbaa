/*
 * Loads the game's economy values and quote packs from JSON files in persistent storage, and
 * refreshes them by downloading newer versions from a server. Building the singleton fills prices
 * and then quotes. UpdateData starts both downloads, and each callback fully parses its downloaded
 * file before copying it over the local one and setting that kind's updated flag.
 * FillPricesWithJSON copies parsed values into public static fields that other classes read, such
 * as GameManager's payouts. FillQuotesWithJSON rebuilds the pack list sorted by order, and the
 * lookup methods search that list by pack ID or index. Each fill rereads its file only while its
 * flag is set, and it seeds a missing local file from StreamingAssets first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

using MiniJSON;

using Evrerel;
using Evrerel.Network;

public class DataManager
{
	/// <summary>
	/// Raised at the end of every FillQuotesWithJSON call, even when nothing was reread. The
	/// download callback also treats having subscribers as a reason to reload.
	/// </summary>
	public delegate void QuotesReloadedEvent();
	public event QuotesReloadedEvent OnQuotesReloaded;

	/// <summary>
	/// Holds one entry of the "Quotes" array. ReadJSONQuotesDataFile requires every key, so a pack
	/// never arrives half-filled.
	/// </summary>
	class PackJSON
	{
		public int order;
		public int id;
		public string title;
		public int price;
		public string lang;
		public List<QuoteJSON> quotes;
	}

	class QuoteJSON
	{
		public int order;
		public int id;
		public string text;
		public string origin;
	}

	/// <summary>
	/// Holds the parsed price settings. Only videoGold, bannerPr and interstitialPr are optional in
	/// the file, so only their initial values here can reach the static fields; a missing required
	/// key fails the whole read instead.
	/// </summary>
	class PriceJSON
	{
		public string url;
		public List<int> hintBasePrice;
		public List<int> packGold;
		public int startGold;

		public int winGoldBig = 10;
		public int winGoldMed = 5;
		public int winGoldSmall = 1;
		public int winPackGold = 10;
		public int winMultiplayerBySolveGold = 15;
		public int winMultiplayerByResignGold = 5;
		public int loseMultiplayerGold = 3;
		public int netGold = 3;
		public int dailyGold = 10;
		public int rateGold = 20;
		public int videoGold = 25;
		public int goldTime = 90;
		public int silverTime = 300;
		public double priceMultiplier = 1.5;
		public int bannerPr = 100;
		public int interstitialPr = 100;
	}	

	/// <summary>
	/// Prices are filled before quotes. Both flags start true, so this first call reads both local
	/// files, seeding them from StreamingAssets if absent.
	/// </summary>
	private DataManager()
	{
		FillPricesWithJSON();
		FillQuotesWithJSON();
	}

	/// <summary>
	/// These defaults hold until FillPricesWithJSON succeeds. Other classes read the current values
	/// through these static fields.
	/// </summary>
	public static int winGoldBig = 10;
	public static int winGoldMed = 5;
	public static int winGoldSmall = 1;
	public static int winPackGold = 10;
	public static int winMultiplayerBySolveGold = 10;
	public static int winMultiplayerByResignGold = 5;
	public static int loseMultiplayerGold = 1;
	public static int[] hintBasePrice = new int[] { 15, 10, 5 };
	public static int netGold = 3;
	public static int videoGold = 25;
	public static int dailyGold = 10;
	public static int[] packGold = new int[] { 30, 100, 201 };
	public static int rateGold = 20;
	public static int startGold = 0;
	public static int goldTime = 90;
	public static int silverTime = 300;
	public static double priceMultiplier = 1.5;
	public static int bannerPr = 100;
	public static int interstitialPr = 100;

	/// <summary>
	/// Static initializers run in textual order, so the defaults above are assigned before this
	/// constructor fills them from the file. Declaring _instance above them would let the defaults
	/// overwrite the loaded values.
	/// </summary>
	private static DataManager _instance = new DataManager();

	/// <summary>
	/// The two downloads complete independently, so prices and quotes can be refreshed in either
	/// order, or one without the other.
	/// </summary>
	public void UpdateData()
	{
		DownloadPricesJSON();
		DownloadQuotesJSON();
	}

	public void DownloadQuotesJSON()
	{
		Dispatcher.EnsureDispatcher();
		// The download goes to a separate temp file, so the live local copy is replaced only after
		// the new data has parsed.
		string tmp_path = Path.Combine(Application.persistentDataPath, "QuotesDownloaded.json");
		// The callback is queued on the dispatcher and runs on the main thread in a later frame;
		// EnsureDispatcher is called first so the dispatcher exists by then.
		DownloadFile.LoadWithDate(new Uri(WTQUtils.serverAddress + WTQUtils.QuotesFile), tmp_path, (DownloadFile.DownloadStatus status) =>
		{
			Debug.Log("QuotesJSON downloaded with status " + status);
			if (status == DownloadFile.DownloadStatus.Success)
			{
				ParseDownloadedQuotesData(tmp_path);
			}
			// Reloads only when someone is listening or the multiplayer screen (waiting for quotes) is
			// open; otherwise the flag stays set and the next explicit fill picks up the new file.
			if (OnQuotesReloaded != null || Interface.state == Interface.ViewState.MultiplayerScreen)
			{
				FillQuotesWithJSON();
			}
		}, false);
	}

	public void DownloadPricesJSON()
	{
		Dispatcher.EnsureDispatcher();
		string tmp_path = Path.Combine(Application.persistentDataPath, "PricesDownloaded.json");
		DownloadFile.LoadWithDate(new Uri(WTQUtils.serverAddress + WTQUtils.PricesFile), tmp_path, (DownloadFile.DownloadStatus status) =>
		{
			Debug.Log("PricesJSON downloaded with status " + status);
			if (status == DownloadFile.DownloadStatus.Success)
			{
				ParseDownloadedPriceData(tmp_path);
			}
			// This runs even after a failed download. With pricesUpdated still false it changes
			// nothing; after a successful copy it rereads the new file into the static fields.
			FillPricesWithJSON();
		}, false);
	}

	/// <summary>
	/// Returns null for an unparsable root; any missing key or wrong type throws inside the try, is
	/// logged and also yields null, so a partial list is never returned.
	/// </summary>
	List<PackJSON> ReadJSONQuotesDataFile(string path)
	{
		Debug.Log("ReadJSONQuotesDataFile");
		List<PackJSON> resList = null;
		try
		{
			string jsonString = Utils.LoadTextFromStreamingAssets(path);
			var dict = Json.Deserialize(jsonString) as Dictionary<string, object>;
			if (dict == null)
			{
				Debug.LogError("Incorrect quotes json");
				return null;
			}
			resList = new List<PackJSON>();
			var packs = dict["Quotes"] as List<object>;
			// A missing "Quotes" key or an array element that is not an object throws. The catch
			// turns either into a null result.
			foreach (Dictionary<string, object> p in packs)
			{
				PackJSON pack = new PackJSON();
				pack.id = System.Convert.ToInt32(p["id"]);
				pack.order = System.Convert.ToInt32(p["order"]);
				pack.lang = p["lang"].ToString();
				pack.price = System.Convert.ToInt32(p["price"]);
				pack.title = p["title"].ToString();
				pack.quotes = new List<QuoteJSON>();
				var quotes = p["quotes"] as List<object>;
				foreach (Dictionary<string, object> q in quotes)
				{
					QuoteJSON quote = new QuoteJSON();
					quote.id = System.Convert.ToInt32(q["id"]);
					quote.order = System.Convert.ToInt32(q["order"]);
					quote.text = q["text"].ToString();
					quote.origin = q["origin"].ToString();
					pack.quotes.Add(quote);
				}
				resList.Add(pack);
			}
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
			resList = null;
		}
		finally
		{}
		return resList;
	}

	/// <summary>
	/// Returns null for an unparsable root; a missing required key throws, is logged and also
	/// yields null, so a half-filled PriceJSON is never returned.
	/// </summary>
	PriceJSON ReadJSONPriceDataFile(string path)
	{
		Debug.Log("ReadJSONPriceDataFile");
		PriceJSON priceData = null;
		try
		{
			string jsonString = Utils.LoadTextFromStreamingAssets(path);
			var dict = Json.Deserialize(jsonString) as Dictionary<string, object>;
			if (dict == null)
			{
				Debug.LogError("Incorrect prices json");
				return null;
			}
			priceData = new PriceJSON();
			priceData.dailyGold = Convert.ToInt32(dict["dailyGold"]);
			priceData.goldTime = Convert.ToInt32(dict["goldTime"]);

			// A missing list key makes hintsList null, and the foreach then throws into the catch.
			// File order is kept, so the first number becomes hintBasePrice[0].
			var hintsList = dict["hintBasePrice"] as List<object>;
			priceData.hintBasePrice = new List<int>();
			foreach (object num in hintsList)
			{
				priceData.hintBasePrice.Add(Convert.ToInt32(num));
			}
			priceData.loseMultiplayerGold = Convert.ToInt32(dict["loseMultiplayerGold"]);
			priceData.netGold = Convert.ToInt32(dict["netGold"]);
			var packsList = dict["packGold"] as List<object>;
			priceData.packGold = new List<int>();
			foreach (object num in packsList)
			{
				priceData.packGold.Add(Convert.ToInt32(num));
			}
			priceData.priceMultiplier = Convert.ToDouble(dict["priceMultiplier"]);
			priceData.rateGold = Convert.ToInt32(dict["rateGold"]);
			// When this key is absent, the PriceJSON initial value of 25 is kept; bannerPr and
			// interstitialPr below fall back to 100 the same way.
			if (dict.ContainsKey("videoGold"))
			{
				priceData.videoGold = Convert.ToInt32(dict["videoGold"]);
			}
			priceData.silverTime = Convert.ToInt32(dict["silverTime"]);
			priceData.startGold = Convert.ToInt32(dict["startGold"]);
			priceData.winGoldBig = Convert.ToInt32(dict["winGoldBig"]);
			priceData.winGoldMed = Convert.ToInt32(dict["winGoldMed"]);
			priceData.winGoldSmall = Convert.ToInt32(dict["winGoldSmall"]);
			priceData.winMultiplayerByResignGold = Convert.ToInt32(dict["winMultiplayerByResignGold"]);
			priceData.winMultiplayerBySolveGold = Convert.ToInt32(dict["winMultiplayerBySolveGold"]);
			priceData.winPackGold = Convert.ToInt32(dict["winPackGold"]);
			priceData.url = dict["url"].ToString();
			if (dict.ContainsKey("bannerPr"))
			{
				priceData.bannerPr = Convert.ToInt32(dict["bannerPr"]);
			}
			if (dict.ContainsKey("interstitialPr"))
			{
				priceData.interstitialPr = Convert.ToInt32(dict["interstitialPr"]);
			}
		}
		catch (Exception ex)
		{
			Debug.Log("ReadJSONPriceDataFile error: " + ex.Message);
			priceData = null;
		}
		finally
		{}
		return priceData;
	}

	void ParseDownloadedQuotesData(string newfilepath)
	{
		// The parsed packs serve only as validation and are discarded; the quote list is rebuilt
		// later from the copied file.
		List<PackJSON> newPacks = ReadJSONQuotesDataFile(newfilepath);
		if (newPacks == null)
		{
			return;
		}
		// The existing file is deleted first, because File.Copy without the overwrite flag throws
		// when the target exists.
		string targetFilePath = Application.persistentDataPath + Path.DirectorySeparatorChar + WTQUtils.QuotesFileLocal;
		if (File.Exists(targetFilePath))
		{
			File.Delete(targetFilePath);
		}
		File.Copy(newfilepath, targetFilePath);
		// This flag makes the next FillQuotesWithJSON reread the replaced file.
		quotesUpdated = true;
	}

	void ParseDownloadedPriceData(string newfilepath)
	{
		PriceJSON pr = ReadJSONPriceDataFile(newfilepath);
		if (pr == null)
		{
			return;
		}
		string targetFilePath = Application.persistentDataPath + Path.DirectorySeparatorChar + WTQUtils.PricesFileLocal;
		if (File.Exists(targetFilePath))
		{
			File.Delete(targetFilePath);
		}
		File.Copy(newfilepath, targetFilePath);
		// This flag makes the next FillPricesWithJSON reread the replaced file.
		pricesUpdated = true;
	}

	/// <summary>
	/// The static initializer already sets _instance, so the lazy branch matters only if it is
	/// null.
	/// </summary>
	public static DataManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DataManager();
			}
			return _instance;
		}
	}

	private List<QuotePack> packs;

	/// <summary>
	/// Both flags start true, so the constructor's fills read the files.
	/// </summary>
	private bool quotesUpdated = true;
	private bool pricesUpdated = true;

	public void FillQuotesWithJSON()
	{
		Debug.Log("FillQuotesWithJSON " + quotesUpdated);

		if (quotesUpdated)
		{
			// The flag is cleared before reading, so a file that fails to parse is not retried on
			// every call; only a later successful download sets it again.
			quotesUpdated = false;

			string newPath = Application.persistentDataPath + Path.DirectorySeparatorChar + WTQUtils.QuotesFileLocal;
			if (!File.Exists(newPath))
			{
				string orgPath = Path.Combine(Application.streamingAssetsPath, WTQUtils.QuotesFileLocal);
				Utils.CopyFileFromStreamingAssets(orgPath, newPath);
			}

			List<PackJSON> fromJsonPacks = ReadJSONQuotesDataFile(newPath);
			if (fromJsonPacks != null)
			{
				// A new list replaces the old one only after a successful read; on failure the
				// previous packs stay in use.
				packs = new List<QuotePack>();
				foreach (PackJSON p in fromJsonPacks)
				{
					QuotePack newPack = new QuotePack(p.order, p.id, p.title, p.price, p.lang);
					foreach (QuoteJSON q in p.quotes)
					{
						newPack.AddQuote(new QuoteItem(q.order, q.id, q.text, q.origin, p.lang));
					}
					packs.Add(newPack);
				}
				// Sorts packs ascending by order; for example, orders 3, 1, 2 become 1, 2, 3.
				// GetPackIDByIndex indexes this sorted order.
				packs.Sort(delegate (QuotePack a, QuotePack b)
				{
					return a.order - b.order;
				});
				Debug.Log("Packs count = " + packs.Count);
			}
			else
			{
				// The unreadable local copy is removed, so the next fill with the flag set seeds
				// it again from StreamingAssets.
				File.Delete(newPath);
			}
		}

		if (OnQuotesReloaded != null)
		{
			Debug.Log("OnQuotesReloaded is not null");
			OnQuotesReloaded();
		}
	}

	public void FillPricesWithJSON()
	{
		Debug.Log("FillPricesWithJSON " + pricesUpdated);

		if (pricesUpdated)
		{
			pricesUpdated = false;

			// If parsing fails, the previous static values remain in effect.
			string newPath = Path.Combine(Application.persistentDataPath, WTQUtils.PricesFileLocal);
			if (!File.Exists(newPath))
			{
				string orgPath = Path.Combine(Application.streamingAssetsPath, WTQUtils.PricesFileLocal);
				Utils.CopyFileFromStreamingAssets(orgPath, newPath);
			}

			PriceJSON pr = ReadJSONPriceDataFile(newPath);
			if (pr != null)
			{
				winGoldBig = pr.winGoldBig;
				winGoldMed = pr.winGoldMed;
				winGoldSmall = pr.winGoldSmall;
				winPackGold = pr.winPackGold;
				winMultiplayerBySolveGold = pr.winMultiplayerBySolveGold;
				winMultiplayerByResignGold = pr.winMultiplayerByResignGold;
				loseMultiplayerGold = pr.loseMultiplayerGold;
				netGold = pr.netGold;
				dailyGold = pr.dailyGold;
				rateGold = pr.rateGold;
				startGold = pr.startGold;
				if (pr.hintBasePrice != null)
				{
					// Lists are copied only when present; a read that stops early returns null, so
					// both are set here.
					hintBasePrice = pr.hintBasePrice.ToArray();
				}
				if (pr.packGold != null)
				{
					packGold = pr.packGold.ToArray();
				}
				goldTime = pr.goldTime;
				silverTime = pr.silverTime;
				priceMultiplier = pr.priceMultiplier;
				videoGold = pr.videoGold;
				bannerPr = pr.bannerPr;
				interstitialPr = pr.interstitialPr;
			}
			else
			{
				File.Delete(newPath);
			}
		}
	}

	/// <summary>
	/// Scans linearly and returns the first pack with that ID. It returns null both when quotes
	/// never loaded and when no pack matches.
	/// </summary>
	public List<int> PackQuoteIDs(int packID)
	{
		if (packs == null)
		{
			Debug.Log("Packs is null");
			return null;
		}
		for (int i = 0; i < packs.Count; i++)
		{
			if (packs[i].packID == packID)
			{
				return packs[i].QuoteIDs;
			}
		}
		return null;
	}

	/// <summary>
	/// PacksCount, PacksIDs and the index, title, price and quote lookups below read packs without
	/// a null check, so they require a successful quote load first.
	/// </summary>
	public int PacksCount
	{
		get
		{
			return packs.Count;
		}
	}

	public List<int> PacksIDs
	{
		get
		{
			List<int> res = new List<int>();
			foreach (QuotePack p in packs)
			{
				res.Add(p.packID);
			}
			return res;
		}
	}

//Gets quote id inside pack among all DB
	public int GetQuoteIDByIndex(int packID, int index)
	{
		// The ID comes from the position within that pack's QuoteIDs list. For example, with IDs
		// [7, 9], index 1 gives 9 and index 2 gives -1. A negative index is not checked.
		List<int> quoteIDs = PackQuoteIDs(packID);
		if (quoteIDs == null)
		{
			return -1;
		}
		if (index >= quoteIDs.Count)
		{
			return -1;
		}
		return quoteIDs[index];
	}

	public int GetPackIDByIndex(int index)
	{
		// The index counts in the order-sorted pack list; only the upper bound is checked.
		if (index >= packs.Count)
		{
			return -1;
		}
		return packs[index].packID;
	}

	public string GetPackTitle(int ID)
	{
		for (int i = 0; i < packs.Count; i++)
		{
			if (packs[i].packID == ID)
			{
				return packs[i].title;
			}
		}
		// A fixed sentinel string is returned for an unknown ID, so callers compare against it
		// instead of null.
		return "PackNotFound";
	}

	public int GetPackPrice(int ID)
	{
		for (int i = 0; i < packs.Count; i++)
		{
			if (packs[i].packID == ID)
			{
				return packs[i].packPrice;
			}
		}
		// An unknown ID returns 0, the same value as a free pack.
		return 0;
	}

	public bool IsTutorialPack(int ID)
	{
		// This checks the game's current quote, not the ID passed in, so any pack counts as a
		// tutorial while such a quote is loaded.
		Tutorial t = TutorialManager.Instance.GetTutorialByQuote(GameManager.currentQuote);
		if (t != null)
		{
			return true;
		}
		// The title must match exactly, including case.
		if (GetPackTitle(ID).Equals("Training pack"))
		{
			return true;
		}
		return false;
	}

	public QuoteItem GetQuote(int id)
	{
		// Returns the first pack's match, or null when no pack holds the ID.
		foreach (QuotePack pack in packs)
		{
			if (pack.GetQuote(id) != null)
				return pack.GetQuote(id);
		}
		return null;
	}
}
