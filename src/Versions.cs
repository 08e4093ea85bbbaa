/*
 * Reads build information from versions.json in streaming assets when the class is first touched.
 * The static constructor calls Init, which sets Version, GitHash and BundleId, falling back to
 * defaults when the file or a key is missing. The other version properties are constants.
 */
using System;
using UnityEngine;

using MiniJSON;

public static class Versions
{
    static Versions()
    {
        Init();
    }

    public static bool Init()
    {
        FilePath = Application.streamingAssetsPath + "/versions.json";
        var data = Utils.LoadTextFromStreamingAssets(FilePath);
        if (data != null)
        {
			var versions = (Json.Deserialize(data) as System.Collections.Generic.Dictionary<string, object>);
			if (!versions.ContainsKey("version"))
				versions["version"] = new Version();
			try	{
				// When the key was absent, the stored value is a Version, so the string cast
				// throws and the catch leaves a default Version.
				Version = new Version((string)versions["version"]);
			}
			catch (Exception)
			{
				Version = new Version(); 
			}

			if (!versions.ContainsKey("gitHash"))
				versions["gitHash"] = "Unknown";
			GitHash = (string)versions["gitHash"];

			if (!versions.ContainsKey("bundleId"))
				versions["bundleId"] = "Unknown";
			BundleId = (string)versions["bundleId"];

            IsInited = true;
        }
        else
        {
            Version = new Version();  
            GitHash = "Unknown";
            BundleId = "Unknown";
        }
        
        // A file that cannot be read leaves IsInited as it was and sets "Unknown" strings with a
        // default Version.
        return IsInited;
    }

    public static Version Version { get; private set; }
    public static string GitHash { get; private set; }
    public static string BundleId { get; private set; }
	public static string FilePath { get; private set; }
	private static bool IsInited { get; set; }


    public static int SceneVersion { get { return 1; } }
    public static int SurfaceVersion { get { return 1; } }
    public static int DSOVersion { get { return 1; } }
    public static int SatellitesVersion { get { return 1; } }
    public static int ExtSSVersion { get { return 1; } }
    public static int REDVersion { get { return 1; } }
    public static int PlanetsUpgradeVersion { get { return 1; } }

    //Самая старая версия с которой совместим клиент
    public static Version OldestVersion { get { return Version; } }
}
