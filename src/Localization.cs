using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// English strings from Resources/Localization/en.txt, one JSON object of key to text, read on
/// first use. An unknown key comes back as itself.
/// </summary>
public static class Localization
{
	static Dictionary<string, object> strings;

	public static string Localize(string key)
	{
		if (strings == null) {
			TextAsset asset = Resources.Load<TextAsset>("Localization/en");
			strings = (asset != null ? MiniJSON.Json.Deserialize(asset.text) as Dictionary<string, object> : null) ?? new Dictionary<string, object>();
		}
		object text;
		return strings.TryGetValue(key, out text) ? (string)text : key;
	}

	/// <summary>
	/// There is one table of strings, so the table name selects nothing.
	/// </summary>
	public static string Localize(string key, string table)
	{
		return Localize(key);
	}
}
