/*
 * Static helpers: loading prefabs from Resources, building share text, building a support report,
 * rounding pixel scale and caching style colours. Their main job is background images for the
 * screen's aspect bucket. DownloadBackgrounds uses the temporary zip, the final zip and the
 * "ExtractedBackgrounds" PlayerPrefs flag to decide whether to download, copy or extract.
 * Extraction sets the flag and fires BackgroundsLoaded once. PrepareBackground reads the same flag
 * to load the extracted PNG at once, or queues the load on that event.
 */
using UnityEngine;
using Evrerel;
using Evrerel.Interface;
using Evrerel.Network;
using Facebook.MiniJSON;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using HWND = System.IntPtr;

public class WTQUtils {
	public static string serverAddress = "http://static.cdn.example/images/wtq/";
	public static string QuotesFile = "WTQ/QuotesAndroid.json";
	public static string PricesFile = "WTQ/PricesAndroid.json";
	public static string QuotesFileLocal = "QuotesAndroid.json";
	public static string PricesFileLocal = "PricesAndroid.json";

	/// <summary>
	/// ExtractBackgrounds invokes this event and then clears it, so each queued handler runs at
	/// most once.
	/// </summary>
	public static System.Action BackgroundsLoaded;
	public static string backgroundFolder = Application.persistentDataPath;
	/// <summary>
	/// Computed on first use of AspectString and never recomputed.
	/// </summary>
	static string _aspectString = null;

	public static void SetButtonTitle(Button b, string title) {
		// The object name uses the raw title key, and the child text shows its localized form.
		b.name = "Button_" + title;
		SpriteText t = b.GetChild<SpriteText>("Title");
		if (t != null) {
			t.Text = Localization.Localize(title);
		}
	}

	public static GameObject CreateTemplate(string name) {
		string resPath = "Prefabs/" + name;
		// Resources.Load returns null when no prefab exists at the path, and the "as" cast returns
		// null when the asset is not a GameObject.
		GameObject loadedTemplate = Resources.Load(resPath) as GameObject;
		return loadedTemplate;
	}

	public static string PrepareTextForSharing(string fbstring) {
		string quote = DataManager.Instance.GetQuote(GameManager.currentQuote).quote;
		string origin = DataManager.Instance.GetQuote(GameManager.currentQuote).origin;
		string packTitle = DataManager.Instance.GetPackTitle(GameManager.currentPack);

		// The incoming argument is replaced. With quote "Be brave" and origin "Anon", the result
		// is "\"Be brave\", Anon " followed by the localized pack phrase with %PACKNAME% filled
		// in.
		fbstring = "\"" + quote + "\"";
		if(origin.Length > 0) {
			fbstring = fbstring + ", " + origin+" ";
		}

		fbstring+= Localization.Localize("FROM_PACK_WITH_PACKNAME").Replace("%PACKNAME%", packTitle);
		return fbstring;
	}

	private static string AspectString {
		get {
			if (_aspectString == null) {
				// Long side over short side, so orientation does not matter. The cut-offs are
				// midpoints between ratios: 1.417 between 4:3 and 3:2, and 1.639 between 3:2 and
				// 16:9. For example, 1920x1080 gives 1.778, which is "16_9", and 1024x768 gives
				// 1.333, which is "4_3".
				float maxed = Math.Max(Screen.width, Screen.height);
				float minimised = Math.Min(Screen.width, Screen.height);

				float aspect = maxed / minimised;
				_aspectString = string.Empty;
				Vector2 a = new Vector2(16.0f, 9.0f);// 16:9
				Vector2 b = new Vector2(3.0f, 2.0f);// 3:2
				Vector2 c = new Vector2(4.0f, 3.0f);// 4:3
				if (aspect < (b.x / b.y + c.x / c.y) / 2.0f) {
					_aspectString = c.x + "_" + c.y;
				} else {
					if (aspect < (a.x / a.y + b.x / b.y) / 2.0f) {
						_aspectString = b.x + "_" + b.y;
					} else {
						_aspectString = a.x + "_" + a.y;
					}
				}
			}
			return _aspectString;
		}
	}

	public static void DownloadBackgrounds() {
		Debug.LogError("DownloadBackgrounds");
		Dispatcher.EnsureDispatcher();		

		string tmp_path = Path.Combine(Application.persistentDataPath, "fon" + AspectString + "_tmp" + ".zip");
		string final_path = Path.Combine(Application.persistentDataPath, "fon" + AspectString + ".zip");
		string link = serverAddress + "WTQ/fon_(" + AspectString + ").zip";
		// With no final zip, any leftover temporary zip is deleted and the download runs.
		// File.Delete does not throw for a missing file.
		if (!File.Exists(final_path)) {
			//File not exists. Download. Unify
			File.Delete(tmp_path);
		} else {
			// With both zips present, a download finished but its copy did not, so the copy is
			// redone.
			if (File.Exists(tmp_path)) {
				//File downloaded, but not unified
				File.Delete(final_path);
				CopyAndExtactBackground(tmp_path, final_path);
				return;
			}
			if (PlayerPrefs.GetInt("ExtractedBackgrounds", 0) == 0) {
				ExtractBackgrounds(final_path);
				return;
			}
			// Flag 1 means already extracted. Any flag value other than 0 or 1 falls through to a
			// new download.
			if (PlayerPrefs.GetInt("ExtractedBackgrounds", 0) == 1) {
				return;
			}
		}
		DownloadFile.LoadWithCheck(new Uri(link), tmp_path, delegate(DownloadFile.DownloadStatus status) {
			Debug.LogError("Backgrounds " + link + " downloaded to " + tmp_path + " with status " + status);
			// Only a successful download moves on to copy and extract.
			if (status == DownloadFile.DownloadStatus.Success)
				CopyAndExtactBackground(tmp_path, final_path);
		}, false);
	}

	/// <summary>
	/// The source is deleted only after the copy, so an interrupted run leaves the temporary zip,
	/// and DownloadBackgrounds resumes from it. Extraction reads destPath, so removing the source
	/// does not affect it.
	/// </summary>
	public static void CopyAndExtactBackground(string sourcePath, string destPath) {
		if (File.Exists(destPath)) {
			File.Delete(destPath);
		}
		File.Copy(sourcePath, destPath);
		ExtractBackgrounds(destPath);
		File.Delete(sourcePath);
	}

	public static void ExtractBackgrounds(string path) {
		ThreadedExtractor.Extract(path, backgroundFolder, ThreadedExtractor.ExtractMode.FolderMode, 
			delegate() {
				Debug.LogError("Extraction from " + path + " to " + backgroundFolder + " completed");
			    // The flag is set before BackgroundsLoaded fires, so a PrepareBackground call made
			    // afterwards loads the image directly.
			    PlayerPrefs.SetInt("ExtractedBackgrounds", 1);
				if (BackgroundsLoaded != null) {
					BackgroundsLoaded();
					BackgroundsLoaded = null;
				}
			}

		);
	}

	/// <summary>
	/// Shows the bundled "empty" background at once and swaps in the extracted image when
	/// available. Handlers added to BackgroundsLoaded are dropped once they have run.
	/// </summary>
	public static void PrepareBackground(SpriteBase sprite, string screenName) {
		// The bundled image is shown first, so the sprite is never left without a texture while
		// the file loads.
		sprite.optionalTexture = Resources.Load(BackgroundString("empty")) as Texture2D;
		if (PlayerPrefs.GetInt("ExtractedBackgrounds", 0) == 1) {
			Evrerel.TextureLoader.LoadTextureDirect("file://" + LoadedBackgroundString(screenName), 
                delegate (Texture2D texture) {
				sprite.SetTexture(texture);
			});
		} else {
			BackgroundsLoaded += delegate() {
			    Evrerel.TextureLoader.LoadTextureDirect("file://" + LoadedBackgroundString(screenName), 
                    delegate (Texture2D texture) {
			        sprite.SetTexture(texture);
			    });
			};
		}
	}

	public static string BackgroundString (string screenName) {
		// "game" maps to _02, "empty" to _01 and any other name to _03. For 16:9, "game" gives
		// "Textures/background/fon_(16_9)_02", a Resources path with no extension.
		string pattern = "Textures/background/fon_(" + AspectString + ")";
		if (screenName == "game") {
			pattern += "_02";
		} else if (screenName == "empty") {
			pattern += "_01";
		} else {
			pattern += "_03";
		}
		
		return pattern;
	}

	public static string LoadedBackgroundString(string screenName) {
		// Same suffix rule, but the path is an absolute file in backgroundFolder ending in .png.
		string retVal = Path.Combine(backgroundFolder, "fon_(" + AspectString + ")");
		if (screenName == "game") {
			retVal += "_02";
		} else if (screenName == "empty") {
			retVal += "_01";
		} else {
			retVal += "_03";
		}
		return retVal+".png";
	}

	/// <summary>
	/// Builds one "Label: value" line per device property, starting with the version string.
	/// </summary>
	public static string GetSupportMailBody() {
		string version = GetVersionString();

		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("{0}: {1}\n", "OS", SystemInfo.operatingSystem);
		sb.AppendFormat("{0}: {1}\n", "Model", SystemInfo.deviceModel);
		sb.AppendFormat("{0}: {1}\n", "Version ", version);
		sb.AppendFormat("{0}: {1}\n", "System Memory Size", SystemInfo.systemMemorySize);
		sb.AppendFormat("{0}: {1}\n", "Graphics Memory Size", SystemInfo.graphicsMemorySize);
		sb.AppendFormat("{0}: {1}\n", "Graphics Device ID", SystemInfo.graphicsDeviceID);
		sb.AppendFormat("{0}: {1}\n", "Graphics Device Vendor ID", SystemInfo.graphicsDeviceVendorID);
		sb.AppendFormat("{0}: {1}\n", "Graphics API Version", SystemInfo.graphicsDeviceVersion);
		sb.AppendFormat("{0}: {1}\n", "Graphics PixelFillrate", SystemInfo.graphicsPixelFillrate);
		sb.AppendFormat("{0}: {1}\n", "Graphics ShaderLevel", SystemInfo.graphicsShaderLevel);
		sb.AppendFormat("{0}: {1}\n", "Graphics ComputeShaders", SystemInfo.supportsComputeShaders);
		sb.AppendFormat("{0}: {1}\n", "Graphics RenderTextures", SystemInfo.supportsRenderTextures);

		return sb.ToString();
	}
	public static string GetVersionString() {
		return string.Format("{0} {1} {2}", Versions.BundleId, Versions.Version, Versions.GitHash);
	}

	/// <summary>
	/// Distance is a ratio, the larger value over the smaller, so it is scale-free. For ps 1.8, a
	/// supported scale of 2 gives 1.11. Index 0 is only a fallback: it is never compared, and it is
	/// returned when no other scale beats the starting distance of ps.
	/// </summary>
	public static float RoundPixelScale(float ps) {
		float minDistance = ps;
		int minIndx = 0;
		for (int i = 1; i < Utils.SupportedScales.Length; i++) {
			float test = ps > Utils.SupportedScales[i] ? ps / Utils.SupportedScales[i] : Utils.SupportedScales[i] / ps;
			if (minDistance > test) {
				minDistance = test;
				minIndx = i;
			}
		}
		return Utils.SupportedScales[minIndx];
	}

    // Colors //

    public static Color defaultPuzzleColor;
    public static Color selectedPuzzleColor;
    public static Color fixedPuzzleColor;

    public static Color defaultKeyColor;
    public static Color selectedKeyColor;
    public static Color fixedKeyColor;

    public static Color fixedKeyGlow;
    public static Color defaultKeyGlow;
    public static Color solvedKeyGlow;

    /// <summary>
    /// Fills the nine colour fields from Styles under keys equal to their field names. It must run
    /// before the fields are read.
    /// </summary>
    public static void InitColors() {
        defaultPuzzleColor = Styles.Instance.ColorByKey("defaultPuzzleColor");
        selectedPuzzleColor = Styles.Instance.ColorByKey("selectedPuzzleColor");
        fixedPuzzleColor = Styles.Instance.ColorByKey("fixedPuzzleColor");

        defaultKeyColor = Styles.Instance.ColorByKey("defaultKeyColor");
        selectedKeyColor = Styles.Instance.ColorByKey("selectedKeyColor");
        fixedKeyColor = Styles.Instance.ColorByKey("fixedKeyColor");

        fixedKeyGlow = Styles.Instance.ColorByKey("fixedKeyGlow");
        defaultKeyGlow = Styles.Instance.ColorByKey("defaultKeyGlow");
        solvedKeyGlow = Styles.Instance.ColorByKey("solvedKeyGlow");
    }
}
