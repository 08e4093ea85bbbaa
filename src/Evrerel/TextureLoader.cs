/*
 * Loads textures through coroutines run by one hidden MonoBehaviour, created on first request.
 * Static methods enqueue requests into a shared queue under a lock, and each Update starts a
 * coroutine for every queued entry, then clears the queue. Each coroutine fetches its path with
 * WWW and hands the callback the texture, or null on error. LoadTexture and LoadTextureFromBundle
 * first check the file with Utils.IsFileExists and return early when it reports false, passing it
 * a lambda that completes with null. They then add the asset bundle prefix to the path;
 * LoadTextureDirect skips both steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Evrerel
{
	public class TextureLoader : MonoBehaviour
	{
	
		static private Queue<PathObject> actions;
		
		public delegate void CompleteDelegate (Texture2D texture);
		
		public delegate void CompleteBundleDelegate (Texture2D texture, AssetBundle bundle);
		
		/// <summary>
		/// A null name marks a plain texture request using complete; a non-null name marks a bundle
		/// request using completeBundle.
		/// </summary>
		private struct PathObject
		{
			public string path;
	
			public string name;
	
			public CompleteDelegate complete;
	
			public CompleteBundleDelegate completeBundle;
	
			public PathObject (string path, CompleteDelegate complete)
			{	
				this.path = path;
				this.complete = complete;
				this.name = null;
				this.completeBundle = null;
			}

			public PathObject (string path, string name, CompleteBundleDelegate complete)
			{
				this.path = path;
				this.complete = null;
				this.completeBundle = complete;
				this.name = name;
			}
		}
		
		static TextureLoader instance = null;
		
		/// <summary>
		/// The queue is created together with the instance, so Update sees a null queue only before
		/// the first request.
		/// </summary>
		private static void Instantiate ()
		{
			if (null == instance) {
				if (null == instance) {
					GameObject go = new GameObject ("[TextureLoader]");
					go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
					instance = go.AddComponent<TextureLoader> ();
					actions = new Queue<PathObject> ();
				}
			}
		}

		public static void LoadTexture (string path, CompleteDelegate complete)
		{
			if (Utils.IsFileExists (path, () => {
				complete (null);
			}) == false) {
				return;
			}
			
			Instantiate ();
			path = Utils.AddAssetBundlePrefix (path);
			Add (path, complete);
		}

		public static void LoadTextureDirect (string path, CompleteDelegate complete)
		{
			Instantiate ();
			Add (path, complete);
		}

		public static void LoadTextureFromBundle (string path, string name, CompleteBundleDelegate complete)
		{
			if (Utils.IsFileExists (path, () => {
					complete (null, null);
				}) == false) {
				return;
			}

			Instantiate ();
			path = Utils.AddAssetBundlePrefix (path);
			Add (path, name, complete);
		}
		
		private static void Add (string path, CompleteDelegate complete)
		{
			// Update holds the same lock while it enumerates and clears the queue, so no request
			// is added between the two steps.
			lock (actions) {
				actions.Enqueue (new PathObject (path, complete));
			}
		}

		private static void Add (string path, string name, CompleteBundleDelegate complete)
		{
			lock (actions) {
				actions.Enqueue (new PathObject (path, name, complete));
			}
		}
	
		IEnumerator Load (string path, CompleteDelegate complete)
		{
			WWW www = new WWW (path);
			yield return www;

			if (www.error == null) {
				complete (www.texture);
			} else {
				complete (null);
			}
		}

		IEnumerator LoadFromBundle (string path, string name, CompleteBundleDelegate complete)
		{
			WWW www = new WWW (path);
			yield return www;

			if (www.error == null) {
				AssetBundle bundle = www.assetBundle;
				// A download without a bundle reports null for both the texture and the bundle.
				if (null == bundle) {
					complete (null, null);
					yield break;
				}

				// The asset is requested by name as a Texture2D; if the cast gives null, the
				// loaded bundle is still passed to the callback.
				AssetBundleRequest request = bundle.LoadAsync (name, typeof(Texture2D));
				yield return request;
				complete (request.asset as Texture2D, bundle);
			} else {
				complete (null, null);
			}
		}

		private void Update ()
		{
			if (null == actions)
				return;			

			lock (actions) {
				// Entries are enumerated rather than dequeued; Clear below removes them all at
				// once after every coroutine has been started.
				foreach (PathObject a in actions) {
					if (a.name == null) {
						StartCoroutine (Load (a.path, a.complete));
					} else {
						StartCoroutine (LoadFromBundle (a.path, a.name, a.completeBundle));
					}
				}
				
				actions.Clear ();
			}
		}
	}
}
