// Stand-in for UnityEngine (not the real engine, which is not rebuilt): Application (an Android build; folders on this machine), SystemInfo, Ping.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11,
		WP8Player = 18
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		static string persistent, root, cache;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; } = -1;

		// Defaults to "PersistentData" under the current directory.
		public static string persistentDataPath
		{
			get
			{
				if (persistent == null)
					SetPersistentDataPath(Path.Combine(Directory.GetCurrentDirectory(), "PersistentData"));
				return persistent;
			}
		}

		// Stand-in only: moves persistentDataPath (created) and makes PlayerPrefs load again from there.
		public static void SetPersistentDataPath(string path)
		{
			persistent = Path.GetFullPath(path);
			Directory.CreateDirectory(persistent);
			PlayerPrefs.Unload();
		}

		public static string dataPath { get { return Path.Combine(ProjectRoot, "Assets"); } }
		public static string streamingAssetsPath { get { return Path.Combine(ProjectRoot, "Assets", "StreamingAssets"); } }

		public static string temporaryCachePath
		{
			get
			{
				if (cache == null)
				{
					cache = Path.Combine(Path.GetTempPath(), "UnityStandInCache");
					Directory.CreateDirectory(cache);
				}
				return cache;
			}
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		// The first folder holding "Assets" above the current directory, else above the program.
		internal static string ProjectRoot
		{
			get
			{
				if (root == null)
					root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory();
				return root;
			}
		}

		static string FindRoot(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Assets")))
					return d.FullName;
			return null;
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "StandIn"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }

		// One persistent folder is one device's install, so another folder is another device.
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName + "/" + Application.persistentDataPath))).ToLowerInvariant(); }
		}

		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static string graphicsDeviceVersion { get { return "StandIn"; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int graphicsPixelFillrate { get { return 0; } }
		public static int graphicsShaderLevel { get { return 0; } }
		public static bool supportsComputeShaders { get { return false; } }
		public static bool supportsRenderTextures { get { return false; } }
	}

	// No network probe: done at once, with no time measured.
	public sealed class Ping
	{
		public Ping(string address) { }

		public bool isDone { get { return true; } }
		public int time { get { return -1; } }

		public void DestroyPing() { }
	}
}
