/*
 * Keeps the in-app store catalogue and its on-screen layout. A singleton parses the bundled store
 * JSON into a flat list of StoreEntry objects, where bundles refer to their children by list
 * position. It then hooks billing callbacks so that price updates, purchases and restores change
 * entry states and fire OnSomethingChanged. A second prefs JSON arranges entries into tabs with
 * banners and sets colors, borders, bubbles, sale slots and unlock modes; it is copied from
 * streaming assets or downloaded by UpdateStore into the cache folder. LoadStorePrefs reparses
 * that file only after updateStorePrefs has been raised.
 */
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class StoreProvider
{
	public delegate void OnSomethingChangedDelegate();

	/// <summary>
	/// Raised by OnRestoredItems when at least one restored id matched an entry still in Stored
	/// state, after the prefs have been reloaded.
	/// </summary>
	public static OnSomethingChangedDelegate OnHiddenItemRestored;
	public static OnSomethingChangedDelegate OnSomethingChanged = null;

	private static StoreProvider _instance;	

	/// <summary>
	/// The order of creation matters: InitBilling sets _billing before Init parses the catalogue
	/// and then queries billing through that field.
	/// </summary>
	public static StoreProvider Instance
	{
		get {
			if (_instance == null)
			{
				_instance = new StoreProvider();

				InternetChecker.Instance.InternetAvailableAction += _instance.InternetConnectionExists;

				_instance.InitBilling();
				_instance.Init();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Each entry's entryIndex is its position in this list, and parentIndex and the child lists
	/// refer to these positions.
	/// </summary>
	List<StoreEntry> storeEntries = new List<StoreEntry>();
	/// <summary>
	/// AddStoreEntry(IDictionary, int) adds a key for every parsed entry, even a childless one,
	/// while placeholder children it creates get no key.
	/// </summary>
	Dictionary<int, List<int>> indexPathToChildrenIndeces = new Dictionary<int, List<int>>();

	/// <summary>
	/// The three tab lists run in parallel, indexed by tab: item entry indexes, banner entry index
	/// (-1 when none) and title. AddTab fills them and LoadStorePrefs clears them.
	/// </summary>
	List<List<int>> tabItems = new List<List<int>>();
	List<int> tabBanners = new List<int>();
	List<string> tabTitles = new List<string>();

	public static System.Action<string> ShareFromStoreAction;

	public bool shouldUpdateProduct;
	
	/// <summary>
	/// Every entry holding this id gets the price in its first matching slot, so a sale id in slot
	/// 1 and a base id in slot 0 are priced separately.
	/// </summary>
	void OnDetailsUpdated(string id, string price)
	{
		foreach (StoreEntry se in storeEntries)
		{
			for (int i = 0; i < se.storeIDs.Count; ++i)
			{
				if (se.storeIDs[i] == id)
				{
					se.SetPrice(i, price);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Purchased and Owned both mark the item as bought. Owned does not start an install, since the
	/// content is assumed to be present already. Any other result puts the entry back to Stored.
	/// </summary>
	void OnPurchaseItem(string id, Billing.PurchaseResult resultCode)
	{
		Debug.Log("StoreProvider.OnPurchaseItem " + id + " with result code: " + resultCode);

		if (resultCode == Billing.PurchaseResult.Purchased || resultCode == Billing.PurchaseResult.Owned)
		{
			FlurryAgent.Instance.logEvent(string.Format("BuyComplete_{0}", id));

			// Send parameterized event
			var parameters = new Dictionary<string, string>();
			parameters.Add("productID", id);
			FlurryAgent.Instance.logEvent("BuyComplete", parameters);

			Debug.Log("BuyComplete " + id);

			foreach (StoreEntry se in storeEntries)
			{
				if (se.HasStoreID(id))
				{
					// Marks the entry and, recursively, its children as bought; the parent then
					// refreshes because its children's states changed.
					OnPurchaseItem(se.entryIndex, resultCode);

					if (se.parentIndex != -1)
					{
						StoreEntry parent = storeEntries[se.parentIndex];

						parent.ForceStateChanged();
					}

					if (resultCode != Billing.PurchaseResult.Owned)
					{
						se.Install(true);
					}
					// Only the first entry holding this store id is handled.
					break;
				}
			}
		}
		else
		{
			// Only Error reports an unlock failure; other unsuccessful results just reset the
			// entry.
			if (resultCode == Billing.PurchaseResult.Error && OnUnlockFailed != null)
			{
				OnUnlockFailed(UnlockMode.Buy);
			}
			
			foreach (StoreEntry se in storeEntries)
			{
				if (se.HasStoreID(id))
				{
					// The first matching entry goes back to Stored whatever its current state.
					se.State = StoreItemState.Stored;
					break;
				}
			}
		}

		if (OnSomethingChanged != null)
		{
			OnSomethingChanged();
		}
	}

	/// <summary>
	/// Moves a Stored entry to StoreItemBought, then walks its children depth-first. Entries
	/// already bought or installed keep their state, but their children are still visited. The
	/// child map must contain no cycles.
	/// </summary>
	void OnPurchaseItem(int index, Billing.PurchaseResult resultCode)
	{
		StoreEntry se = storeEntries[index];

		if (se.State == StoreItemState.Stored)
		{
			se.State = StoreItemState.StoreItemBought;
		}

		if (se.HasChildren)
		{
			foreach (int i in this.indexPathToChildrenIndeces[se.entryIndex])
			{
				StoreEntry child = storeEntries[i];
				OnPurchaseItem(child.entryIndex, resultCode);
			}
		}
	}

	/// <summary>
	/// True only when the entry has children and none of them is still Stored; a childless entry
	/// gives false.
	/// </summary>
	public bool BoughtAllChildren(StoreEntry se)
	{
		if (!se.HasChildren)
		{
			return false;
		}

		foreach (int i in this.indexPathToChildrenIndeces[se.entryIndex])
		{
			StoreEntry child = storeEntries[i];

			if (child.State == StoreItemState.Stored)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Throws KeyNotFoundException for an index never added as a parent, such as an unreplaced
	/// placeholder child.
	/// </summary>
	public List<int> GetEntryChildren(StoreEntry se)
	{
		return indexPathToChildrenIndeces[se.entryIndex];
	}

	/// <summary>
	/// For each restored id, only the first entry still in Stored state is marked owned and
	/// installed; entries already bought are skipped. If any matched, the prefs are forced to
	/// reparse before OnHiddenItemRestored fires.
	/// </summary>
	public void OnRestoredItems(string[] itemIDs)
	{
		bool hiddenItemRestored = false;

		foreach (string itemID in itemIDs)
		{
			foreach (StoreEntry se in storeEntries)
			{
				if (se.HasStoreID(itemID) && se.State == StoreItemState.Stored)
				{
					hiddenItemRestored = true;

					OnPurchaseItem(se.entryIndex, Billing.PurchaseResult.Owned);

					se.Install(false);
					break;
				}
			}
		}

		if(OnSomethingChanged != null)
			OnSomethingChanged();

		if(hiddenItemRestored)
		{
			updateStorePrefs = true;
			this.LoadStorePrefs();
			if (OnHiddenItemRestored != null)
				OnHiddenItemRestored();
		}
	}

	/// <summary>
	/// Sets _billing, which Init, GetStoreItem and Clear use, so it must run before them.
	/// </summary>
	public void InitBilling()
	{
		_billing = Billing.Instance;
		_billing.InitGoogle(Evrerel.StoreParameters.StoreKey);
		_billing.onBillingItemUpdated += OnDetailsUpdated;
		_billing.onPurchaseResult += OnPurchaseItem;
		_billing.onRestoredItems += OnRestoredItems;
	}

	/// <summary>
	/// The catalogue must be parsed first, because TotalStoreString builds the detail query from
	/// the entries. UpdateStore then starts the prefs download, and restoreItems asks billing for
	/// owned items.
	/// </summary>
	public void Init()
	{
		ParseJSONStore(Path.Combine(Application.streamingAssetsPath, Path.Combine(("Store"), TuneStore.StoreFileName)));
		
		_billing.getItemDetail(TotalStoreString);
		UpdateStore();
		_billing.restoreItems();

		CheckContentVersion();
	}

	/// <summary>
	/// The saved key is the inapp id plus "_v", defaulting to 1. Example: saved 1, Version 2,
	/// LoadedSize 500: the content is uninstalled, marked PrevInstalled, and shouldUpdateProduct is
	/// set. The saved value becomes 2 in every case, so the check fires once per version increase.
	/// </summary>
	void CheckContentVersion()
	{	
		foreach (StoreEntry se in storeEntries)
		{
			string key = se.inappID;
			string vKey = key + "_v";

			int v = PlayerPrefs.GetInt(vKey, 1);

			if (v < se.Version && se.LoadedSize > 0)
			{
				se.Uninstall(false);
				se.PrevInstalled = true;
				shouldUpdateProduct = true;
			}

			PlayerPrefs.SetInt(vKey, se.Version);
		}
	}

	/// <summary>
	/// Joins non-empty storeStrings with single spaces and skips empty ones, so no leading or
	/// double space appears; "a", "", "b c" gives "a b c".
	/// </summary>
	public string TotalStoreString
	{
		get
		{
			string ss = string.Empty;

			foreach (StoreEntry se in storeEntries)
			{
				string storeString = se.storeStrings;

				if (!string.IsNullOrEmpty(storeString))
				{
					if (!string.IsNullOrEmpty(ss))
					{
						ss += " ";
					}

					ss += storeString;
				}
			}

			return ss;
		}
	}

	/// <summary>
	/// Uses the first entry with this inapp id; an id not in the list counts as bought.
	/// </summary>
	public bool ItemBought(string inappID)
	{
		foreach (StoreEntry se in storeEntries)
		{
			if (se.inappID == inappID)
			{
				return se.State != StoreItemState.Stored;
			}
		}

		return true;
	}

	/// <summary>
	/// Uses the first entry with this inapp id; an id not in the list counts as installed.
	/// </summary>
	public bool ItemInstalled(string inappID)
	{
		foreach (StoreEntry se in storeEntries)
		{
			if (se.inappID == inappID)
			{
				return (se.State == StoreItemState.Installed);
			}
		}

		return true;
	}

	/// <summary>
	/// Top-level items get tab -1, so tabs come only from the prefs file. A child listed before its
	/// own definition starts as a placeholder, which a later item replaces at the same index.
	/// </summary>
	void ParseJSONStore(string path)
	{
		string s = Utils.LoadTextFromStreamingAssets(path);
		IDictionary dict = Json.Deserialize(s) as Dictionary<string, object>;
		
		if (dict == null)
			return;

		var storeItems = dict["StoreItems"] as List<object>;
		if (storeItems == null)
			return;

		foreach (IDictionary item in storeItems)
		{
			AddStoreEntry(item, -1);
		}

		// Links objects both ways from the index map. This runs after all items are added so that
		// replaced placeholders are never the ones linked.
		foreach (StoreEntry se in storeEntries)
		{
			if (indexPathToChildrenIndeces.ContainsKey(se.entryIndex))
			{
				foreach (int childIndex in indexPathToChildrenIndeces[se.entryIndex])
				{
					se.AddChild(storeEntries[childIndex]);
					storeEntries[childIndex].Parent = se;
				}
			}
		}

		// States load after linking, so every entry, including unreplaced placeholders, gets one.
		foreach (StoreEntry se in storeEntries)
		{
			se.LoadState();
		}

		InternetChecker.Instance.ForceCheck();
	}

	public bool RemoveEnabled { get; private set; }
	public bool AutoResume { get; private set; }
	public bool PackProgressEnabled { get; private set; }
	public Color? interfaceColorUnlock;
	public Color? interfaceColorShop;
	bool makeAllItemsFree = false;

	/// <summary>
	/// Reads the cached copy in the cache folder. If the JSON or its Tabs key is missing, it
	/// returns early and the flags and colors keep their previous values.
	/// </summary>
	void ParseJSONStorePrefs(string path)
	{
		string s = File.ReadAllText(path);
		IDictionary dict = Json.Deserialize(s) as Dictionary<string, object>;
		
		if (dict == null)
			return;

		if (!dict.Contains("Tabs"))
		{
			return;
		}
		var tabs = dict["Tabs"] as List<object>;
		foreach (IDictionary tab in tabs)
		{
			string title = tab["title"] as string;
			int tabIndex = AddTab(title);

			if (tab.Contains("banner"))
			{
				string bannerID = tab["banner"] as string;
				int index = GetEntryIndexByInAppID(bannerID);
				if (index == -1)
				{
					Debug.LogError("Not found banner id = " + bannerID + " for tab " + title);
				}
				else
				{
					// Banners are stored by entry index; an unknown id is logged and the tab keeps
					// -1.
					tabBanners[tabIndex] = index;
					storeEntries[index].tabIndex = tabIndex;
				}
			}

			if (tab.Contains("items"))
			{
				var items = tab["items"] as List<object>;
				foreach (string itemID in items)
				{
					int index = GetEntryIndexByInAppID(itemID);

					if (index == -1)
					{
						Debug.LogError("Not found item id = " + itemID + " for tab " + title);
					}
					else
					{
						// Hidden entries stay out of the tab list and keep tabIndex -1.
						if (!storeEntries[index].Hidden)
						{
							tabItems[tabIndex].Add(index);
							storeEntries[index].tabIndex = tabIndex;
						}
					}
				}
			}
		}

		// Each flag defaults to true when absent; a present value counts as on only when it
		// converts to 1.
		if (dict.Contains("removeEnabled"))
		{
			RemoveEnabled = Convert.ToInt16(dict["removeEnabled"]) == 1;
		}
		else
		{
			RemoveEnabled = true;
		}
		
		if (dict.Contains("autoResume"))
		{
			AutoResume = Convert.ToInt16(dict["autoResume"]) == 1;
		}
		else
		{
			AutoResume = true;
		}

		if (dict.Contains("packProgressEnabled"))
		{
			PackProgressEnabled = Convert.ToInt16(dict["packProgressEnabled"]) == 1;
		}
		else
		{
			PackProgressEnabled = true;
		}

		Color baseColor = Evrerel.Interface.StoreUtils.ToColor(dict["baseColor"]);
		Color bundleColor = Evrerel.Interface.StoreUtils.ToColor(dict["bundleColor"]);
		// Every entry is reset to defaults before the optional lists below override them, so a
		// reload drops styling from the previous file.
		foreach (StoreEntry se in storeEntries)
		{
			se.color = baseColor;
			se.bundleColor = bundleColor;
			se.bordersEnabled = false;
			se.bubbleType = BubbleType.None;
			se.activeStoreIDIndex = 0;
		}

		if (dict.Contains("interfaceColorUnlock"))
		{
			interfaceColorUnlock = Evrerel.Interface.StoreUtils.ToColor(dict["interfaceColorUnlock"]);
		}
		else
		{
			interfaceColorUnlock = null;
		}

		if (dict.Contains("interfaceColorShop"))
		{
			interfaceColorShop = Evrerel.Interface.StoreUtils.ToColor(dict["interfaceColorShop"]);
		}
		else
		{
			interfaceColorShop = null;
		}

		// When an id appears in more than one color group, the later group wins. Unknown ids are
		// skipped silently, unlike the tab ids above.
		var colors = dict["colors"] as List<object>;
		if (colors != null)
		{
			foreach (IDictionary item in colors)
			{
				Color color = Evrerel.Interface.StoreUtils.ToColor(item["color"]);
				
				var inapps = item["inappIDs"] as List<object>;
				foreach (string id in inapps)
				{
					int index = GetEntryIndexByInAppID(id);
					
					if (index != -1)
					{
						storeEntries[index].color = color;
					}
				}
			}
		}
		
		var borders = dict["bordersEnabled"] as List<object>;
		if (borders != null)
		{
			foreach (string inappID in borders)
			{
				int index = GetEntryIndexByInAppID(inappID);
				
				if (index != -1)
				{
					storeEntries[index].bordersEnabled = true;
				}
			}
		}
		
		var bubbles = dict["bubbles"] as List<object>;
		if (bubbles != null)
		{
			foreach (IDictionary item in bubbles)
			{
				string inappID = item["inappID"] as string;
				string type = item["type"] as string;
				string text = item["text"] as string;
				
				int index = GetEntryIndexByInAppID(inappID);
				
				if (index != -1)
				{
					storeEntries[index].bubbleText = text;
					// Any bubble type other than "Star" becomes Heart.
					storeEntries[index].bubbleType = type == "Star" ? BubbleType.Star : BubbleType.Heart;
				}
			}
		}
		
		var sales = dict["sales"] as List<object>;
		if (sales != null)
		{
			foreach (string inappID in sales)
			{
				int index = GetEntryIndexByInAppID(inappID);
				
				if (index != -1)
				{
					// A listed sale switches the entry to its second store id slot, which
					// GetStoreItem then prices.
					storeEntries[index].activeStoreIDIndex = 1;
				}
			}
		}


		if (dict.Contains("unlocks"))
		{
			var unlocks = dict["unlocks"] as List<object>;
			foreach (IDictionary item in unlocks)
			{
				string inappID = item["inappID"] as string;
				string m = item["mode"] as string;
				
				// Unrecognized mode strings map to None.
				UnlockMode mode = m == "twitter" ? UnlockMode.Twitter : m == "subscribe" ? UnlockMode.Subscribe : m == "facebook" ? UnlockMode.Facebook : UnlockMode.None;
				
				int index = GetEntryIndexByInAppID(inappID);
				
				if (index != -1)
				{
					storeEntries[index].unlockMode = mode;
				}
			}
		}

		if (dict.Contains("AppOfTheDay"))
		{
			// A value of 1 makes all current entries free and sets makeAllItemsFree, so entries
			// added later are free too. Any other value clears both.
			int freeInt = Convert.ToInt32(dict["AppOfTheDay"]);
			foreach(StoreEntry it in storeEntries)
			{
				it.IsFree = freeInt == 1;
				Debug.Log("StoreEntry " + it.inappID + " is free");
			}
			makeAllItemsFree = freeInt == 1;
		}
		
	}

	/// <summary>
	/// Starts true so the first LoadStorePrefs parses; UpdateStore and OnRestoredItems raise it
	/// again.
	/// </summary>
	bool updateStorePrefs = true;

	/// <summary>
	/// Returns at once unless flagged. On first use it copies the bundled prefs into the cache
	/// folder. It clears the flag, then resets all tab data and entry tab indexes, so parsing
	/// rebuilds the tabs from scratch.
	/// </summary>
	public void LoadStorePrefs()
	{
		Debug.Log("Load Store Prefs");
		if (!updateStorePrefs)
		{
			Debug.Log("Load Store Prefs returned with no update");
			return;
		}
		string ssPath = Path.Combine(StoreDir(), TuneStore.StorePrefsName);
		
		if (!File.Exists(ssPath))
		{
			Evrerel.Interface.StoreUtils.CopyFileFromStreamingAssets(Path.Combine("Store", TuneStore.StorePrefsName), ssPath);
		}

		updateStorePrefs = false;
		foreach (List<int> tabInts in tabItems)
		{
			tabInts.Clear();
		}
		tabItems.Clear();
		tabBanners.Clear();
		tabTitles.Clear();
		foreach (StoreEntry se in storeEntries)
		{
			se.tabIndex = -1;
		}

		ParseJSONStorePrefs(ssPath);
	}

	/// <summary>
	/// Appends one slot to each parallel list and returns the new tab's index.
	/// </summary>
	int AddTab(string title)
	{
		tabItems.Add(new List<int>());
		tabBanners.Add(-1);
		tabTitles.Add(title);

		return tabItems.Count - 1;
	}

	public string GetTabTitle(int i)
	{
		return tabTitles[i];
	}

	public int GetTabCount()
	{
		return tabItems.Count;
	}
	
	/// <summary>
	/// Appends empty item lists only; tabBanners and tabTitles are not extended.
	/// </summary>
	public void SetTabCount(int tabCount){
		for(int i =0; i < tabCount; i++){
			tabItems.Add(new List<int>());
		}
	}

	public int GetSectionsCount(int tabIndex)
	{
		return 1;
	}

	public int GetItemsCount(int tabIndex, int section)
	{
		return tabItems[tabIndex].Count;
	}

	/// <summary>
	/// Section -1 asks for the tab's banner at position 0; any other section asks for the item at
	/// that position. Prices are requested lazily: the active id when no sell price is known, plus
	/// slot 0 when a sale slot is active and the base price is missing, so both prices can be
	/// shown.
	/// </summary>
	public StoreEntry GetStoreItem(int tabIndex, int section, int index)
	{
		int i = section == -1 ? GetBannerStoreEntryIndex(tabIndex, index) : GetStoreEntryIndex(tabIndex, section, index);

		if (i == -1)
		{
			return null;
		}
		else
		{
			if (!storeEntries[i].SellPriceAvailable)
			{
				_billing.getItemDetail(storeEntries[i].storeIDs[storeEntries[i].activeStoreIDIndex]);
			}

			if (storeEntries[i].activeStoreIDIndex != 0 && !storeEntries[i].BasePriceAvailable)
			{
				_billing.getItemDetail(storeEntries[i].storeIDs[0]);
			}

			return storeEntries[i];
		}
	}
	
	public StoreEntry GetStoreEntryByIndex(int index)
	{
		return storeEntries[index];
	}

	/// <summary>
	/// Returns the first matching index, or -1; callers use -1 to skip unknown ids.
	/// </summary>
	public int GetEntryIndexByInAppID(string inappID)
	{
		for (int i = 0; i < storeEntries.Count; ++i)
		{
			if (storeEntries[i].inappID == inappID)
			{
				return i;
			}
		}

		return -1;
	}

	public StoreEntry GetStoreEntryByInAppID(string inappID)
	{
		for (int i = 0; i < storeEntries.Count; ++i)
		{
			if (storeEntries[i].inappID == inappID)
			{
				return storeEntries[i];
			}
		}
		
		return null;
	}

	/// <summary>
	/// section is ignored, matching the single section from GetSectionsCount; an out-of-range tab
	/// or position gives -1.
	/// </summary>
	int GetStoreEntryIndex(int tabIndex, int section, int index)
	{
		if (tabIndex >= tabItems.Count || index >= tabItems[tabIndex].Count)
		{
			return -1;
		}

		return tabItems[tabIndex][index];
	}

	/// <summary>
	/// Only position 0 exists; a tab without a banner also yields -1.
	/// </summary>
	int GetBannerStoreEntryIndex(int tabIndex, int index)
	{
		if (tabIndex >= tabItems.Count || index >= 1)
		{
			return -1;
		}
		
		return tabBanners[tabIndex];
	}

	public event Action<string> OnItemOpen;
	public event Action<UnlockMode> OnUnlockFailed;

	/// <summary>
	/// Entry events are forwarded through here so that listeners subscribe once on the provider
	/// instead of on each entry.
	/// </summary>
	void HandleOnItemOpen(string obj)
	{
		if (OnItemOpen != null)
		{
			OnItemOpen(obj);
		}
	}

	void HandleOnUnlockFailed(UnlockMode mode)
	{
		if (OnUnlockFailed != null)
		{
			OnUnlockFailed(mode);
		}
	}

	private Billing _billing;
	/// <summary>
	/// Builds a single-id entry with a matching empty price slot, appends it without a duplicate
	/// check, and requests its details immediately.
	/// </summary>
	public StoreEntry AddStoreEntry(string inapp_id, string store_id)
	{
		StoreEntry storeEntry = new StoreEntry(inapp_id);
		storeEntry.storeIDs.Add(store_id);
		storeEntry.prices.Add(string.Empty);
		storeEntry.activeStoreIDIndex = 0;
		
		storeEntries.Add(storeEntry);
		storeEntry.entryIndex = storeEntries.Count - 1;
		
		storeEntry.RequestDetails();

		if (makeAllItemsFree)
		{
			storeEntry.IsFree = true;
		}
		
		return storeEntry;
	}

	/// <summary>
	/// If an entry with the same inapp id already exists, usually a placeholder child, the new
	/// entry takes its slot and parent index. It starts as bought when that parent is not Stored.
	/// Undefined children become placeholders appended at the end, each given this entry as parent
	/// and the same tabIndex.
	/// </summary>
	public void AddStoreEntry(IDictionary json, int tabIndex)
	{
		var children = json["children"] as List<object>;
		int childCount = children == null ? 0 : children.Count;

		StoreEntry new_se = new StoreEntry(json);
		new_se.tabIndex = tabIndex;
		new_se.OnItemOpen += HandleOnItemOpen;
		new_se.OnUnlockFailed += HandleOnUnlockFailed;

		if (makeAllItemsFree)
		{
			new_se.IsFree = true;
		}
		
		int index = -1;

		for (int i = 0; i < storeEntries.Count && index == -1; ++i)
		{
			if (storeEntries[i].inappID == new_se.inappID)
			{
				new_se.parentIndex = storeEntries[i].parentIndex;

				// A replaced placeholder has a parent; an item listed twice at the top level has
				// none, so parentIndex is -1 then.
				if (new_se.parentIndex != -1 && storeEntries[new_se.parentIndex].State != StoreItemState.Stored)
				{
					new_se.State = StoreItemState.StoreItemBought;
				}

				storeEntries[i] = new_se;
				index = i;
				break;
			}
		}

		if (index == -1)
		{
			new_se.parentIndex = -1;
			index = storeEntries.Count;
			storeEntries.Add(new_se);
		}

		// The tab's item list must already exist when tabIndex is not -1.
		if (tabIndex != -1)
		{
			tabItems[new_se.tabIndex].Add(index);
		}

		new_se.entryIndex = index;
		
		List<int> childIndeces = new List<int>(childCount);

		if (children != null)
		{
			foreach (string c in children)
			{
				int cindex = -1;
				for (int i = 0; i < storeEntries.Count && cindex == -1; ++i)
				{
					if (storeEntries[i].inappID == c)
					{
						cindex = i;
						break;
					}
				}

				if (cindex == -1)
				{
					cindex = storeEntries.Count;
					storeEntries.Add(new StoreEntry(c));
				}
			
				storeEntries[cindex].parentIndex = index;
				storeEntries[cindex].entryIndex = cindex;

				storeEntries[cindex].tabIndex = tabIndex;

				childIndeces.Add(cindex);
			}
		}

		// A repeated key means this index was added as a parent twice; the later child list wins.
		if (indexPathToChildrenIndeces.ContainsKey(index))
		{
			Debug.LogError("Something WRONG happened in store!");
			indexPathToChildrenIndeces[index] = childIndeces;
		}
		else
		{
			indexPathToChildrenIndeces.Add(index, childIndeces);
		}
	}
	/// <summary>
	/// The constructor adds one and the finalizer subtracts one.
	/// </summary>
	public static int instanceCounter;
	public StoreProvider()
	{
		instanceCounter ++;
	}
	/// <summary>
	/// Creates the cache subfolder when needed, so callers can write into it.
	/// </summary>
	private static string StoreDir()
	{
		String fullPath = Path.Combine(Application.temporaryCachePath, "Store");
		
		if (!Directory.Exists(fullPath))
		{
			Directory.CreateDirectory(fullPath);
		}

		return fullPath;
	}

	/// <summary>
	/// Downloads into a temporary "_t" file. Only on success does it replace the cached prefs and
	/// raise updateStorePrefs, so the new file takes effect at the next LoadStorePrefs call. A
	/// failed download leaves the old cached file in place.
	/// </summary>
	public void UpdateStore()
	{
		Evrerel.Dispatcher.EnsureDispatcher();

		String path_url = TuneStore.StoreServerURL + TuneStore.StorePrefsName;

		string json_path = Path.Combine(StoreDir(), TuneStore.StorePrefsName);
		string json_download_path = Path.Combine(StoreDir(), TuneStore.StorePrefsName + "_t");

		Evrerel.Network.DownloadFile.LoadWithDate(new Uri(path_url), json_download_path, delegate(Evrerel.Network.DownloadFile.DownloadStatus status) {
			Debug.Log("JSON downloaded with status " + status);

			if (status == Evrerel.Network.DownloadFile.DownloadStatus.Success)
			{
				Debug.Log("StorePrefs loaded to " + json_download_path);
				
				if (!File.Exists(json_download_path))
					return;
				
				if (File.Exists(json_path))
					File.Delete(json_path);
				
				File.Copy(json_download_path, json_path);
				
				updateStorePrefs = true;
			}
			
		}, false);
	}

	/// <summary>
	/// Called when connectivity is reported: starts installing the entries that are still in the
	/// bought state.
	/// </summary>
	void InternetConnectionExists()
	{
		foreach (StoreEntry se in storeEntries)
		{
			if (se.State == StoreItemState.StoreItemBought)
			{
				se.Install(false);
			}
		}
	}

	public bool UnsupportedByDevice(string identificator)
	{		
		return false;
	}

	/// <summary>
	/// Detaches entry events and billing callbacks and empties the entry list; the tab lists and
	/// the child map are left untouched.
	/// </summary>
	public void Clear()
	{
		foreach (StoreEntry se in storeEntries)
		{
			se.OnItemOpen -= HandleOnItemOpen;
			se.OnUnlockFailed -= HandleOnUnlockFailed;
		}

		storeEntries.Clear();

		_billing.onBillingItemUpdated -= OnDetailsUpdated;
		_billing.onPurchaseResult -= OnPurchaseItem;
		_billing.onRestoredItems -= OnRestoredItems;
	}
	
	public void ShareFromStore(string inappID)
	{
		Debug.Log("ShareFromStore " + inappID);
		if (ShareFromStoreAction != null)
			ShareFromStoreAction(inappID);
	}
	
	/// <summary>
	/// Unhooks billing callbacks through Clear and lowers instanceCounter.
	/// </summary>
	~StoreProvider()
	{
		Clear();
		instanceCounter --;
	}
}
