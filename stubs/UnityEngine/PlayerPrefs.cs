// Stand-in for UnityEngine (not the real engine, which is not rebuilt): PlayerPrefs kept in "PlayerPrefs.json" in persistentDataPath, loaded lazily, written by Save().
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, object>();
					if (File.Exists(FilePath))
						using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
							foreach (JsonProperty p in doc.RootElement.EnumerateObject())
								prefs[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
				}
				return prefs;
			}
		}

		internal static void Unload() { prefs = null; }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value; }

		/// <summary>
		/// Changes reach the file only when this is called, whereas Unity also writes them on its
		/// own when the application quits.
		/// </summary>
		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
