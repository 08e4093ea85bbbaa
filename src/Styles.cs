/*
 * Lazily builds one shared instance from a JSON style table in streaming assets and answers color
 * and font size lookups for the current mode. The table holds named colors, named font sizes and
 * modes; each mode maps keys to a color list, a number, or the name of a font size or color entry,
 * resolved while loading. Load stops at the first failing section, leaving isLoaded false, so
 * every lookup returns yellow or 100. Setting CurrentModeTag to a loaded mode raises
 * OnModeChanged.
 */
using UnityEngine;
using System.IO;
using MiniJSON;

using System;
using System.Collections.Generic;

public class Styles
{
	private const string StyleTablePath = "styles.json";
	private static Styles _instance = null;

	private Dictionary<string, Color> colorTags;
	private Dictionary<string, int> fontSizeTags;
	private Dictionary<string, Mode> modes;

	private string _currentModeTag;
	private bool isLoaded;

	private Styles()
	{
	}

	public static Styles Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new Styles();
				// If loading fails or there is no "normal" mode, the setter logs and the mode
				// stays null, so lookups fall back.
				_instance.Load(StyleTablePath);

				_instance.CurrentModeTag = "normal";
			}
			return _instance;
		}
	}

	public string CurrentModeTag
	{
		get
		{
			return _currentModeTag;
		}

		set
		{
			if(value == _currentModeTag) return;
            
			// An unknown mode is logged and the current mode is kept, with no event.
			if(!isLoaded || !modes.ContainsKey(value))
			{
				Debug.LogError(string.Format("Styles Error: mode {0} not loaded", value));
				return;
			}

			_currentModeTag = value;

			if(OnModeChanged != null)
				OnModeChanged();
		}
	}

	private void Load(string fileName)
	{
		var path = Path.Combine(Application.streamingAssetsPath, fileName);	
		var json = Utils.LoadTextFromStreamingAssets(path);

		if(string.IsNullOrEmpty(json))
		{
			Debug.LogError("Styles Error: can't load");
			return;
		}

		var djson = Json.Deserialize(json) as Dictionary<string, object>;
		if(djson == null)
		{
			Debug.LogError("Styles Error: can't parse");
			return;
		}

		// Colors and font sizes must load before modes, because UpdateMode resolves names against
		// both.
		if(!LoadColorTags(djson))
		{
			Debug.LogError("Styles Error: can't load color tags");
			return;
		}

		if(!LoadFontSizeTags(djson))
		{
			Debug.LogError("Styles Error: can't load fontSize tags");
			return;
		}

		if(!LoadModes(djson))
		{
			Debug.LogError("Styles Error: can't load modes");
			return;
		}

		isLoaded = true;
	}

	private bool LoadColorTags(Dictionary<string, object> djson)
	{
		var dcolors = djson.GetOrElse("colors") as Dictionary<string, object>;
		if(dcolors == null)
			return false;

		colorTags = new Dictionary<string, Color>();
		foreach(var key in dcolors.Keys)
		{
			var color = ColorFromList(dcolors[key]);
			if(color.HasValue)
			{
				colorTags[key] = color.Value;
			}
			else
			{
				// A non-color entry is logged and skipped; the section still counts as loaded.
				Debug.LogError(string.Format("Styles Error: tag {0} isn't color", key));
			}
		}
		return true;
	}

	private bool LoadFontSizeTags(Dictionary<string, object> djson)
	{
		var dfontSizes = djson.GetOrElse("fontSizes") as Dictionary<string, object>;
		if(dfontSizes == null)
			return false;

		fontSizeTags = new Dictionary<string, int>();
		foreach(var pair in dfontSizes)
		{
			try
			{
				// Values Convert can't turn into an int are dropped silently; numeric strings such
				// as "14" are accepted and doubles are rounded.
				fontSizeTags[pair.Key] = Convert.ToInt32(pair.Value);
			}
			catch{}
		}
		return fontSizeTags != null;
	}

	private bool LoadModes(Dictionary<string, object> djson)
	{
		var dmodes = djson.GetOrElse("modes") as Dictionary<string, object>;
		if(dmodes == null)
			return false;

		modes = new Dictionary<string, Mode>();
		foreach(var pair in dmodes)
		{
			// Mode entries that aren't JSON objects are skipped.
			var dmode = pair.Value as Dictionary<string, object>;
			if(dmode == null)
				continue;

			var mode = new Mode();
			foreach(var key in dmode.Keys)
			{
				UpdateMode(key, dmode[key], ref mode);
			}

			modes.Add(pair.Key, mode);
		}
		return true;
	}

	/// <summary>
	/// Tries a color list, then a number, then a name, checking font size names before color names,
	/// so a name in both tables becomes a font size. E.g. "title": "big" with "big": 24 in font
	/// sizes stores 24 under "title".
	/// </summary>
	private void UpdateMode(string key, object obj, ref Mode mode)
	{
		var color = ColorFromList(obj);
		if(color.HasValue)
		{
			mode.colors[key] = color.Value;
			return;
		}

		try
		{
			mode.fontSize[key] = Convert.ToInt32(obj);
			return;
		}
		catch{}

		var tag = obj as string;
		if(tag == null)
		{
			Debug.LogError(string.Format("Styles Error: color tag {0} isn't tag or color", key));
			return;
		}

		// color tag or number tag
		int fontTag;
		if(fontSizeTags.TryGetValue(tag, out fontTag))
		{
			mode.fontSize[key] = fontTag;
			return;
		}

		Color colorTag;
		if(colorTags.TryGetValue(tag, out colorTag))
		{
			mode.colors[key] = colorTag;
			return;
		}

		Debug.LogError(string.Format("Styles Error: there isn't tag {0}", tag));
	}

	public Color ColorByKey(string key)
	{
		// Yellow marks a lookup made without a loaded table or mode.
		if(!isLoaded || CurrentModeTag == null) return Color.yellow;

		Color color;
		if(modes[CurrentModeTag].colors.TryGetValue(key, out color))
		{
			return color;
		}

		Debug.LogError(string.Format("Styles Error: color tag {0} not exist", key));
		return Color.yellow;
	}

	public Color ColorByKey(string key, string defaultKey)
	{
		if(!isLoaded || CurrentModeTag == null) return Color.yellow;

		Color color;
		if(modes[CurrentModeTag].colors.TryGetValue(key, out color))
		{
			return color;
		}
		else if(modes[CurrentModeTag].colors.TryGetValue(defaultKey, out color))
		{
			return color;
		}

		Debug.LogError(string.Format("Styles Error: color tag {0} not exist", key));
		return Color.yellow;
	}
	
	public int FontSizeByKey(string key)
	{
		// 100 is returned when the table isn't loaded, no mode is set or the key is missing.
		if(!isLoaded || CurrentModeTag == null) return 100;

		int fontSizeTag;
		if(modes[CurrentModeTag].fontSize.TryGetValue(key, out fontSizeTag))
		{
			return fontSizeTag;
		}

		Debug.LogError(string.Format("Styles Error: font tag {0} not exist", key));
		return 100;
	}
	
	internal static Color? ColorFromList(object obj)
	{
		var list = obj as List<object>;
		// Only a list of at least four numbers is a color.
		if(list == null || list.Count < 4 || !list.TrueForAll(c => c is long || c is double))
			return null;

		// Components are 0–255 numbers in RGBA order, scaled to 0–1. E.g. [255, 51, 0, 255] gives
		// (1, 0.2, 0, 1).
		var r = Convert.ToSingle(list[0]) / 255.0f;
		var g = Convert.ToSingle(list[1]) / 255.0f;
		var b = Convert.ToSingle(list[2]) / 255.0f;
		var a = Convert.ToSingle(list[3]) / 255.0f;
		return new Color(r, g, b, a);
	}

	public event Action OnModeChanged;

	private class Mode
	{
		public Mode()
		{
			colors = new Dictionary<string, Color>();
			fontSize = new Dictionary<string, int>();
		}

		public Dictionary<string, Color> colors;
		public Dictionary<string, int> fontSize;
	}
}
