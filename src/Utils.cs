/*
 * Static helpers shared across the program: display scale selection, file-scheme and asset-bundle
 * paths for each platform, local and streaming-assets file access, recursive walks over a
 * Transform hierarchy, and a human-readable byte size. PixelScale derives a raw scale from the
 * screen's dpi and shorter side, snaps it to the nearest SupportedScales entry and caches it per
 * type. Reads from streaming assets use WWW for any path containing "://" and the file system
 * otherwise, which is why Android copies go through LoadBinaryFromStreamingAssets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Evrerel;
using Evrerel.Interface;
using Debug = UnityEngine.Debug;
using RuntimePlatform = UnityEngine.RuntimePlatform;
using Screen = UnityEngine.Screen;

public class Utils
{
	/// <summary>
	/// Scales a raw value may be rounded to. Index 0 is kept when no other entry is closer.
	/// </summary>
	public static float[] SupportedScales = new float[] {1f, 1.5f, 2f, 3f, 4f};
    /// <summary>
    /// Per-type cache for PixelScale, indexed by type 0 or 1; a 0 means not yet computed.
    /// </summary>
    private static float[] roundedPixelScale = new float[2];
	
    private static float[] pixelScale 
    {
        // Recomputed on every access from the current dpi and screen size. When dpi is 0 it falls
        // back to 1 for type 0 and 1.5 for type 1.
        get { return new float[]
			{
				((Device.dpi == 0f) ? 1f : (Device.dpi / 132.0f * 3 / 4 + Mathf.Min(Screen.width, Screen.height) / 768.0f * 1 / 4)),
				((Device.dpi == 0f) ? 1.5f : ((0.375f + (((Mathf.Min(Screen.width, Screen.height) / Device.dpi * 2.54f) - 4.987f) * 0.024512308f)) / 2.54f * Device.dpi / 24.0f))
			}; }
	}

    //Use printout to set SupportedScales static
    public static void PrintPixelScale()
    {
       float tabletScale = Screen.dpi == 0f ? -1f : Mathf.Min(Screen.width, Screen.height) / Device.dpi;
       Debug.Log("PIXEL SCALES FOR " + SystemInfo.deviceModel + " are " + pixelScale[0] + " and " + pixelScale[1] +
                 "\nRounded PIXEL SCALES FOR " + SystemInfo.deviceModel + " are " + RoundPixelScale(0) + " and " + RoundPixelScale(1) + 
                 "\nDPI = " + Screen.dpi + ", Screen size = " + Mathf.Min(Screen.width, Screen.height) + 
                 "\nIs tablet = " + Device.IsTablet + ", tablet value = " + tabletScale);
    }
	
	public static float NotRoundedPixelScale(int type = 1) {
		return pixelScale[type];
	}

    private static float RoundPixelScale(int type = 1)
    {
        float originalScale = NotRoundedPixelScale(type);
        float min = originalScale;

        int scaleIndex = 0;

        for (int i = 1; i < SupportedScales.Length; ++i)
        {          
            // Loss is the ratio of the larger value to the smaller, so being too big and too small
            // count alike. Example: a raw 1.8 gives 1.2 against 1.5, 1.111 against 2 and 1.667
            // against 3, so 2 is chosen.
            float loss = originalScale > SupportedScales[i] ? originalScale / SupportedScales[i] : SupportedScales[i] / originalScale;
            if (min > loss)
            {
                min = loss;
                scaleIndex = i;
            }
        }

        return SupportedScales[scaleIndex];
    }

    public static float PixelScale(int type = 1)
    {	
        // Only types 0 and 1 index both arrays.
        if (roundedPixelScale[type] == 0f)
        {
            roundedPixelScale[type] = RoundPixelScale(type);
        }

        return roundedPixelScale[type];
    }
	
	private static bool IsFilePath(string path)
	{
		// Paths that already carry a file or jar:file scheme are left alone by the prefix helpers
		// and give null from IsFileExists.
		return path.StartsWith("file:") || path.StartsWith("jar:file:");
	}

	public static string AddAssetBundlePrefix(string path)
	{
		if (IsFilePath(path))
			return path;
		switch(Application.platform)
		{
		case RuntimePlatform.WP8Player:
		  return "file:///" + path;
		default:
		  return "file://" + path ;
		}
	}

	public static string AddFileScheme(string path)
	{
		if (IsFilePath(path))
			return path;
		switch(Application.platform)
		{
		case RuntimePlatform.WP8Player:
			return "file:///" + path;
		default:
			return "file://" + path ;
		}
	}

	public static string ChangeExtension(string path, string ext)
	{
		// A null or empty ext leaves the path unchanged instead of letting Path.ChangeExtension
		// strip or alter its extension.
		if (String.IsNullOrEmpty(ext))
			return path;
		return Path.ChangeExtension(path, ext);
	}

    public static string StreamingAssetBundlePath
    {
        get
        {
            // Mobile players read bundles from streaming assets. Other platforms read them from
            // RawData/AssetBundles/MacOSX under the parent of Application.dataPath.
            switch(Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                case RuntimePlatform.WP8Player:
                    return Application.streamingAssetsPath;
                default:
                    return EditorAssetBundlesPath();
            }
        }
    }

    public static string GetAssetBundlesPath(string path)
    {
        switch(Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
            case RuntimePlatform.WP8Player:
                path = Path.Combine(Application.streamingAssetsPath, path);
                break;
            default:
                var editorPath = EditorAssetBundlesPath();
                path = Path.Combine(editorPath, path);
                break;
        }
        // Example: "ui/menu" on Android becomes streamingAssetsPath/ui/menu.unity3d.
        path = path + ".unity3d";
        return path;
    }

    public static string EditorAssetBundlesPath()
    {
        var path = GetParentDirectory(Application.dataPath, 1);
        path = Path.Combine(path, "RawData");
        path = Path.Combine(path, "AssetBundles");
        path = Path.Combine(path, "MacOSX");
        return path;
    }
    
    public static string EditorAssetsPath()
    {
        var path = GetParentDirectory(Application.dataPath, 1);
        path = Path.Combine(path, "RawData");
        path = Path.Combine(path, "Assets");
        path = Path.Combine(path, "MacOSX");
        return path;
    }

    public static string GetParentDirectory(string path, int parentCount)
    {
        // Example: "/a/b/c" with parentCount 2 gives "/a". A null or empty path, or a count below
        // 1, is returned as it is.
        if (string.IsNullOrEmpty(path) || parentCount < 1)
            return path;
        var parentPath = Path.GetDirectoryName(path);

        if ((--parentCount) > 0)
            return GetParentDirectory(parentPath, parentCount);
        return parentPath;
    }

    //Returns whether a local file exists, or null for paths with a file: scheme
    public static bool? IsFileExists(string path, Action falseAction)
    {
        if(path != null && IsFilePath(path))
            return null;

        // falseAction runs for a null or missing path, so it must not be null in those cases.
        var result = path != null;
        if (result && !File.Exists(path))
            result = false;
        if(!result)
            falseAction();
        return result;
    }

    //Copy file from streaming assets depending on platform
    public static void CopyFileFromStreamingAssets(string sourceFilePath, string destFilePath)
    {
        // On Android, streaming assets sit inside the package and are read through a URL.
        // Elsewhere File.Copy throws if the destination already exists.
        if (Application.platform == RuntimePlatform.Android)
        {
            var fileData = LoadBinaryFromStreamingAssets(sourceFilePath);
            WriteAllBytes(destFilePath, fileData);
        }
        else
        {
            File.Copy(sourceFilePath, destFilePath);
        }
    }

	public static string ReadAllText(string path)
	{
		return File.ReadAllText(path);
	}

	public static string ReadAllText(string path, System.Text.Encoding encoding)
	{
		return File.ReadAllText(path, encoding);
	}

	public static void WriteAllText(string path, string contents)
	{
		File.WriteAllText(path, contents);
	}

    public static byte[] ReadAllBytes(string path)
    {
        return File.ReadAllBytes(path);
    }

    public static void WriteAllBytes(string path, byte[] bytes)
    {
        File.WriteAllBytes(path, bytes);
    }

	public static string LoadTextFromStreamingAssets(string path)
	{
		if (path.Contains("://")) {
			WWW www = new WWW(path);
			// Busy-waits on the request, blocking the calling thread until the download ends. Any
			// error gives null, as does any exception on the file path below.
			while (!www.isDone) {}
            if (www.error != null)
                return null;
			return www.text;
		}
		try
		{
			return Utils.ReadAllText(path);
		} catch
		{
            return null;
		}
	}

	public static byte[] LoadBinaryFromStreamingAssets(string path)
	{
		if (path.Contains("://")) {
			WWW www = new WWW(path);
			while (!www.isDone) {}
            if (www.error != null)
                return null;
			return www.bytes;
		}
        try
        {
            return Utils.ReadAllBytes(path);
        } catch
        {
            return null;
        }
    }
    
	public static void DirectoryCopy( string sourceDirName, string destDirName, bool copySubDirs)
    {
        var dir = new DirectoryInfo(sourceDirName);
        var dirs = dir.GetDirectories();

        if (!dir.Exists)
        {
            throw new DirectoryNotFoundException("Source directory does not exist or could not be found: "
                + sourceDirName);
        }

        // If the destination directory doesn't exist, create it.
        if (!Directory.Exists(destDirName))
        {
            Directory.CreateDirectory(destDirName);
        }

        // Get the files in the directory and copy them to the new location.
        var files = dir.GetFiles();
        foreach (var file in files)
        {
            string temppath = Path.Combine(destDirName, file.Name);
            // Files already at the destination are overwritten.
            file.CopyTo(temppath, true);
        }

        // If copying subdirectories, copy them and their contents to new location.
        if (copySubDirs)
        {
            foreach (var subdir in dirs)
            {
                string temppath = Path.Combine(destDirName, subdir.Name);
                DirectoryCopy(subdir.FullName, temppath, copySubDirs);
            }
        }
    }
	
	public static string[] GetAllFiles(string targetDirectory, string template = "*")  
	{
		// Files of each directory come before those of its subdirectories. The template filters
		// file names only, and every subdirectory is walked.
		List<string> files = new List<string>(Directory.GetFiles(targetDirectory, template));
		
		string[] subDirectoryEntries = Directory.GetDirectories(targetDirectory);
		foreach (string subDirectory in subDirectoryEntries)
		{
		  string[] subDirectoryFiles = GetAllFiles(subDirectory, template);
		  files.AddRange(subDirectoryFiles);
		}
		
		return files.ToArray();
	}

	//Matches words at the beginning of the text or after a whitespace
	public static bool SearchFunction(string text, string search)
	{
		// search is escaped, so its special characters match themselves. It matches the start of a
		// word, not the whole word.
		return Regex.IsMatch(text, "(\\s|^)" + Regex.Escape(search), RegexOptions.IgnoreCase);
	}
	
	public static void SetLayerRecursively(GameObject obj, int newLayer) 
	{
		if (null == obj) 
		{  
			return; 
		}

        obj.layer = newLayer;
	    foreach(Transform child in obj.transform) 
	    {
	      if (null == child) {
	        continue;
	      }
	      SetLayerRecursively(child.gameObject, newLayer); 
	    } 
	}
	
	public static Transform FindChildRecursively(Transform tr, string name)
	{	
		// Depth-first: each child's name is checked before its own children are searched, and tr
		// itself is never compared.
		for(int i = 0; i < tr.childCount; ++i)
		{
			var currTransf = tr.GetChild(i);
			
			if(currTransf.name == name)
				return currTransf;
			
			if(currTransf.childCount == 0)
				continue;
			
			var searchResult = FindChildRecursively(currTransf, name);
			if(searchResult != null)
				return searchResult;
		}
		
		return null;
	}
	
	public static void UpdateMaterialRecursively(Transform currentTransform, Action<Material> materialAction)
	{
		if(materialAction == null)
			return;
		
		if(currentTransform.renderer != null)
		{
			// Renderer.materials yields this renderer's own material instances, so the action
			// changes only this object's look.
			foreach(var mat in currentTransform.renderer.materials)
				materialAction(mat);
		}
		
		var childCount = currentTransform.childCount;
		for (int i = 0; i != childCount; i++)
		{
			var child = 	currentTransform.GetChild(i);
			UpdateMaterialRecursively(child, materialAction);
		}
	}

    public static void ColorizeRecursively(Transform transform, Func<string, Color> colorByKey)
    {
        if (null == transform) 
            return;

        var coloredComponent = transform.GetComponent<Colored>();
        // Objects without the component, or with an empty colorTag, keep their color; their
        // children are visited regardless.
        if (coloredComponent != null && !string.IsNullOrEmpty(coloredComponent.colorTag))
        {
            coloredComponent.color = colorByKey(coloredComponent.colorTag);
        }

        foreach(Transform child in transform) 
            ColorizeRecursively(child, colorByKey);
    }

    public static void ChangeFontRecursively(Transform transform, Func<string, int> fontSizeByKey)
    {
        if (null == transform) 
            return;
 
        // Same walk as ColorizeRecursively, setting SpriteText sizes looked up by
        // characterSizeTag.
        var spriteText = transform.GetComponent<SpriteText>();
        if (spriteText != null && !string.IsNullOrEmpty(spriteText.characterSizeTag))
        {
            spriteText.BaseCharacterSize = fontSizeByKey(spriteText.characterSizeTag);
        }

        foreach(Transform child in transform) 
            ChangeFontRecursively(child, fontSizeByKey);
    }

    public static void ChangeStyleRecursively(Transform transform, Func<string, Color> colorByKey, Func<string, int> fontSizeByKey)
    {
        // Two full passes over the hierarchy, colors first.
        ColorizeRecursively(transform, colorByKey);
        ChangeFontRecursively(transform, fontSizeByKey);
    }


    public static string GetGameObjectPath(GameObject obj)
    {
        // Example: "Button" under "Panel" under the root "Canvas" gives "/Canvas/Panel/Button".
        string path = "/" + obj.name;
        while (obj.transform.parent != null)
        {
            obj = obj.transform.parent.gameObject;
            path = "/" + obj.name + path;
        }
        return path;
    }

    static readonly string[] SIZE_NAMES = { "b", "kb", "mb", "gb", "tb" };

	/// <summary>
	/// Размер в строковом формате
	/// </summary>
	public static string GetSizeString(long size)
	{
		// Negative sizes print as "0.0 b".
		if (size < 0)
			size = 0;
		// Each step shifts by 10 more bits and stops once the value is no more than 1024 units.
		// Example: 5,000,000 gives 4882 after one shift, still above 1024, and 4 after two, so i
		// is 2 and the value is 4882 / 1024, printed as "4.8 mb". Exactly 1024 stays "1024.0 b"
		// because the test is strict.
		int i = 0;
		// думаю тут до TB не дойдет никогда
		for (; i < SIZE_NAMES.Length - 1 && (size >> 10*i) > 1024; i++)
			{}

		float value = (i != 0 ? (size >> 10*(i - 1))/1024.0f : size);
		return string.Format("{0:0.0} {1}", value, SIZE_NAMES[i]);
    }

    public static T CreateComponent<T>(string prefabName) where T : Component
	{
		// The loaded resource must be a GameObject for the cast to succeed, and the result is null
		// when the instance has no T component.
		var go = (GameObject)GameObject.Instantiate(Resources.Load(prefabName));
		return go.GetComponent<T>(); 
	}
}
