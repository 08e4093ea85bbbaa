using System.Collections;
using System.IO;
using System.Threading;
using Evrerel;
using Evrerel.Network;
using UnityEngine;

/// <summary>
/// Runs one zip extraction on a worker thread and lets a coroutine poll for completion, so the main
/// thread is not blocked.
/// </summary>
public class ThreadedExtractor
{
	public enum ExtractMode
	{
		FileMode,
		FolderMode
	}
	
	bool _isDone;
	bool _failed;
	
	public ThreadedExtractor(string srcPath, string dstPath, ExtractMode mode)
	{
		// _isDone is set after an exception in Zip too, so the waiting coroutine ends; _failed
		// then keeps onFinish, which reports a finished extraction, from being called.
		Thread thread = new Thread(new ThreadStart(() => {
			try
			{
				if (mode == ExtractMode.FolderMode)
				{
					Zip.ExtractFiles(srcPath, dstPath);
				}
				else
				{
					Zip.UnzipFile(srcPath, dstPath);
				}
			}
			catch (System.Exception e)
			{
				Debug.Log("Extraction from " + srcPath + " failed: " + e.Message);
				_failed = true;
			}

			_isDone = true;
		}));
		
		thread.Start();
	}
	
	static MonoBehaviour _instance = null;

	/// <summary>
	/// A hidden host object is created on first use to run coroutines. onFinish runs on the main
	/// thread, and only when the extraction did not fail.
	/// </summary>
	public static void Extract(string srcPath, string dstPath, ExtractMode mode, System.Action onFinish)
	{
		if (_instance == null)
		{
			GameObject extractor = new GameObject();
			_instance = extractor.AddComponent<Dispatcher>();
			extractor.name = "Extractor";
			extractor.hideFlags = HideFlags.HideInInspector;
		}

		_instance.StartCoroutine(ExtractCoroutine(srcPath, dstPath, mode, onFinish));
	}

	public static IEnumerator ExtractCoroutine(string srcPath, string dstPath, ExtractMode mode, System.Action onFinish)
	{
		ThreadedExtractor extractAction = new ThreadedExtractor(srcPath, dstPath, mode);

		yield return _instance.StartCoroutine ( extractAction.WaitForComplete ( ) );

		if (!extractAction._failed)
			onFinish();
	}

	public IEnumerator WaitForComplete()
	{
		while (!_isDone)
		{
			yield return null;
		}
	}
}
