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
		// An exception in Zip is logged and ends the wait without onFinish.
		Thread thread = new Thread(new ThreadStart(() => {
			try {
			if (mode == ExtractMode.FolderMode)
			{
				Zip.ExtractFiles(srcPath, dstPath);
			}
			else
			{
				Zip.UnzipFile(srcPath, dstPath);
			}
			} catch (System.Exception e) {
				Debug.LogError("Extraction of " + srcPath + " failed: " + e.Message);
				_failed = true;
			}

			_isDone = true;
		}));
		
		thread.Start();
	}
	
	/// <summary>
	/// The coroutine runs on the Dispatcher (EnsureDispatcher must have run), so any thread may call
	/// this. onFinish runs on the main thread.
	/// </summary>
	public static void Extract(string srcPath, string dstPath, ExtractMode mode, System.Action onFinish)
	{
		Dispatcher.Add(ExtractCoroutine(srcPath, dstPath, mode, onFinish));
	}

	public static IEnumerator ExtractCoroutine(string srcPath, string dstPath, ExtractMode mode, System.Action onFinish)
	{
		ThreadedExtractor extractAction = new ThreadedExtractor(srcPath, dstPath, mode);

		yield return extractAction.WaitForComplete ( );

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
