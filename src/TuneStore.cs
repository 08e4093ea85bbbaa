/*
 * Reads product settings once from a bundled TuneStore.json in streaming assets and exposes them
 * as static properties, each of which calls InitStore first. The catalogue and prefs file names
 * are built from the product name, an optional suffix and the platform part, then cached after the
 * first build.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public static class TuneStore
{
	private static bool _storeInitialized = false;

	private static string _storePrefsName = string.Empty;
	private static string _storeFileName = string.Empty;
	private		static string _storeFilesURL = string.Empty;
	private		static string	_storageURL = string.Empty;
	private static string _productName = string.Empty;
	private static string _productNameSuffix = string.Empty;
	private static string _specialSuffix = string.Empty;

	/// <summary>
	/// Fixed platform part used in the generated file names.
	/// </summary>
	private	static string PlatformSuffix
	{
		get 
		{
			return "android";
		}
	}

	public static bool HasSpecialSuffix
	{
		get
		{
			InitStore();
			return !string.IsNullOrEmpty(_specialSuffix);
		}
	}

	public static string SpecialSuffix
	{
		get
		{
			InitStore();
			return _specialSuffix;
		}
	}

	/// <summary>
	/// Built as name, then suffix, then "_StorePrefs_android.json"; for example, name "Tune" with
	/// no suffix gives "Tune_StorePrefs_android.json". It is cached after the first build.
	/// </summary>
	public static string StorePrefsName
	{
		get
		{
			InitStore();
			if (string.IsNullOrEmpty (_storePrefsName))
			{
				_storePrefsName = _productName;
				
				if (!string.IsNullOrEmpty(_productNameSuffix))
				{
					_storePrefsName += _productNameSuffix;
				}

				_storePrefsName += "_StorePrefs";

				_storePrefsName = _storePrefsName + "_" + PlatformSuffix;
				
				_storePrefsName += ".json";
			}

			return _storePrefsName;
		}
	}

	/// <summary>
	/// Same pattern as StorePrefsName, using "_Store"; "Tune" gives "Tune_Store_android.json".
	/// </summary>
	public static string StoreFileName
	{
		get
		{
			InitStore();
			if (string.IsNullOrEmpty (_storeFileName))
			{
				_storeFileName = _productName;
				
				if (!string.IsNullOrEmpty(_productNameSuffix))
				{
					_storeFileName += _productNameSuffix;
				}

				_storeFileName += "_Store";

				_storeFileName = _storeFileName + "_" + PlatformSuffix;

				_storeFileName += ".json";
			}
			
			return _storeFileName;
		}
	}

	public	static string StoreServerURL
	{
		get
		{
			InitStore();
			return _storeFilesURL;
		}
	}

	public static string StorageURL
	{
		get
		{
			InitStore();
			return _storageURL;
		}
	}
	
	private static Dictionary<string, int> productVersions;

	/// <summary>
	/// Returns -1 for a product missing from the versions map.
	/// </summary>
	public static int GetProductVersion(string productID)
	{
		InitStore();
		int val = 0;
		if (!productVersions.TryGetValue(productID, out val))
		{
			val = -1;
		}
		return val;
	}
		
	/// <summary>
	/// A parse failure logs and leaves _storeInitialized false, so the next property access tries
	/// again. The versions object must be present, and each of its values is converted to int.
	/// </summary>
	public static void InitStore()
	{
		if (_storeInitialized)
			return;

		string path = Path.Combine(Application.streamingAssetsPath, Path.Combine(("Store"), "TuneStore.json"));
		
		string s = Utils.LoadTextFromStreamingAssets(path);
		IDictionary dict = Json.Deserialize(s) as Dictionary<string, object>;
		
		if (dict == null)
		{
			Debug.LogError("Error parsing TuneStore.json");
			return;
		}

		_productName = dict["ProductName"] as string;
		_productNameSuffix = dict["ProductNameSuffix"] as string;
		_storageURL = dict["StorageURL"] as string;
		_storeFilesURL = dict["StoreFilesURL"] as string;
		
		if (dict.Contains("SpecialSuffix"))
		{
			_specialSuffix = dict["SpecialSuffix"] as string;
		}

		IDictionary versions = dict["versions"] as Dictionary<string, object>;
		productVersions = new Dictionary<string, int>();
		foreach (string productID in versions.Keys)
		{
			int v = System.Convert.ToInt32(versions[productID]);
			productVersions.Add(productID, v);
		}
		_storeInitialized = true;
	}
}
