using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Evrerel.Network;

/// <summary>
/// One catalog item of StoreProvider. A "StoreItems" entry of the store file reads:
/// {"inappID":"pack1","storeIDs":["com.example.pack1","com.example.pack1_sale"],"children":["a","b"],
///  "hidden":false,"content":"pack1.zip"}
/// storeIDs are the billing IDs (slot 0 the base price, slot 1 the sale), each with its price in
/// prices; a hidden item is shown only once bought; content (optional) is the file fetched from
/// TuneStore.StorageURL into persistentDataPath/Store/inappID on install. The state is kept in
/// PlayerPrefs under inappID + "_state".
/// </summary>
public class StoreEntry
{
	public string inappID;
	public List<string> storeIDs = new List<string>();
	public List<string> prices = new List<string>();
	public int activeStoreIDIndex;
	public int entryIndex = -1;
	public int parentIndex = -1;
	public int tabIndex = -1;

	public Color color;
	public Color bundleColor;
	public bool bordersEnabled;
	public string bubbleText;
	public BubbleType bubbleType;
	public UnlockMode unlockMode = UnlockMode.Buy;

	public event Action<string> OnItemOpen;
	public event Action<UnlockMode> OnUnlockFailed;

	public bool IsFree { get; set; }
	public bool PrevInstalled { get; set; }
	public StoreEntry Parent { get; set; }

	private List<StoreEntry> children = new List<StoreEntry>();
	private bool hidden;
	private string content;
	private StoreItemState state;

	public StoreEntry(string inappID)
	{
		this.inappID = inappID;
	}

	public StoreEntry(IDictionary json) : this(json["inappID"] as string)
	{
		var ids = json["storeIDs"] as List<object>;
		if (ids != null)
		{
			foreach (string id in ids)
			{
				storeIDs.Add(id);
				prices.Add(string.Empty);
			}
		}
		hidden = json.Contains("hidden") && Convert.ToBoolean(json["hidden"]);
		content = json["content"] as string;
	}

	public StoreItemState State
	{
		get { return state; }
		set
		{
			state = value;
			PlayerPrefs.SetInt(inappID + "_state", (int)value);
			PlayerPrefs.Save();
		}
	}

	public void LoadState()
	{
		state = (StoreItemState)PlayerPrefs.GetInt(inappID + "_state", (int)state);
	}

	/// <summary>
	/// A parent not bought itself counts as bought once every child is.
	/// </summary>
	public void ForceStateChanged()
	{
		if (State == StoreItemState.Stored && HasChildren && children.TrueForAll(c => c.State != StoreItemState.Stored))
		{
			State = StoreItemState.StoreItemBought;
		}
	}

	public bool HasChildren
	{
		get { return children.Count > 0; }
	}

	public void AddChild(StoreEntry child)
	{
		children.Add(child);
	}

	public bool HasStoreID(string id)
	{
		return storeIDs.Contains(id);
	}

	public bool Hidden
	{
		get { return hidden && State == StoreItemState.Stored; }
	}

	/// <summary>
	/// The billing IDs joined by spaces, as Billing.getItemDetail takes them.
	/// </summary>
	public string storeStrings
	{
		get { return string.Join(" ", storeIDs.FindAll(id => !string.IsNullOrEmpty(id))); }
	}

	public void RequestDetails()
	{
		if (storeStrings.Length > 0)
		{
			Billing.Instance.getItemDetail(storeStrings);
		}
	}

	public void SetPrice(int i, string price)
	{
		prices[i] = price;
	}

	public bool SellPriceAvailable
	{
		get { return !string.IsNullOrEmpty(prices[activeStoreIDIndex]); }
	}

	public bool BasePriceAvailable
	{
		get { return !string.IsNullOrEmpty(prices[0]); }
	}

	public int Version
	{
		get { return TuneStore.GetProductVersion(inappID); }
	}

	string ContentDir
	{
		get { return Path.Combine(Application.persistentDataPath, "Store", inappID); }
	}

	/// <summary>
	/// Bytes of installed content on disk; 0 when none.
	/// </summary>
	public long LoadedSize
	{
		get
		{
			long size = 0;
			if (Directory.Exists(ContentDir))
			{
				foreach (FileInfo file in new DirectoryInfo(ContentDir).GetFiles())
				{
					size += file.Length;
				}
			}
			return size;
		}
	}

	/// <summary>
	/// Fetches the content, if any, and marks the item Installed; with open, OnItemOpen follows.
	/// An item neither bought nor free raises OnUnlockFailed instead. A failed download leaves the
	/// state as it is, so a later call retries.
	/// </summary>
	public void Install(bool open)
	{
		if (State == StoreItemState.Stored && !IsFree)
		{
			if (OnUnlockFailed != null)
				OnUnlockFailed(unlockMode);
			return;
		}
		if (string.IsNullOrEmpty(content))
		{
			Installed(open);
			return;
		}
		Evrerel.Dispatcher.EnsureDispatcher();
		Directory.CreateDirectory(ContentDir);
		DownloadFile.LoadWithCheck(new Uri(TuneStore.StorageURL + content), Path.Combine(ContentDir, content), delegate(DownloadFile.DownloadStatus status) {
			if (status == DownloadFile.DownloadStatus.Success)
				Installed(open);
		}, true);
	}

	void Installed(bool open)
	{
		State = StoreItemState.Installed;
		if (open && OnItemOpen != null)
			OnItemOpen(inappID);
	}

	/// <summary>
	/// Deletes the content. toStored also forgets the purchase; otherwise an installed item goes
	/// back to bought, to be installed again.
	/// </summary>
	public void Uninstall(bool toStored)
	{
		if (Directory.Exists(ContentDir))
			Directory.Delete(ContentDir, true);
		if (toStored)
			State = StoreItemState.Stored;
		else if (State == StoreItemState.Installed)
			State = StoreItemState.StoreItemBought;
	}
}
