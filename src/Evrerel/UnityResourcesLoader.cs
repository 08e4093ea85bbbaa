/*
 * Loads assets from Unity's Resources folder, either at once or as a coroutine, and counts
 * references so that repeated loads of one name share one object. An asset is unloaded only when
 * each counted load is matched by an Unload. Counts are kept per name, with a reverse map from
 * object back to name so that Unload needs only the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;




namespace Evrerel
{
	public static class UnityResourcesLoader
	{
		#region ObjRefCounting

		private struct ObjRefCount
		{
			public UnityEngine.Object Obj { get; set; }

			public int RefCount { get; set; }
		}

		private class IdentifiedObjectRefCounting
		{
			public UnityEngine.Object GetCachedObj( string id )
			{
				ObjRefCount rc;
				idToObjRefCount.TryGetValue( id, out rc );
				return rc.Obj;
			}

			public int IncrementRefCount( string id, UnityEngine.Object obj = null )
			{
				// A missing id yields a default struct with a null object and a count of 0, so the
				// first call stores obj and its reverse mapping.
				ObjRefCount rc;
				idToObjRefCount.TryGetValue( id, out rc );

				if( rc.Obj == null )
				{
					rc.Obj = obj;
					objToTid[ obj ] = id;
				}

				++rc.RefCount;

				idToObjRefCount[ id ] = rc;

				return rc.RefCount;
			}

			public int DecrementRefCount( UnityEngine.Object obj )
			{
				string id;
				// An object that was never counted, or was already released to 0, is logged and
				// gives -1, which Unload ignores.
				if( !objToTid.TryGetValue( obj, out id ) )
				{
					Debug.Log( "IdentifiedObjectRefCounting.DecrementRefCount: ref count is already 0 for " + obj.ToString() );
					return -1;
				}

				ObjRefCount rc;
				idToObjRefCount.TryGetValue( id, out rc );

				--rc.RefCount;
				// At zero, both maps drop the entry, so the next Load of that name goes back to
				// Resources.
				if( rc.RefCount == 0 )
				{
					idToObjRefCount.Remove( id );
					objToTid.Remove( obj );
				}
				else
				{
					idToObjRefCount[ id ] = rc;
				}

				return rc.RefCount;
			}

			private readonly Dictionary<string, ObjRefCount> idToObjRefCount = new Dictionary<string, ObjRefCount>();
			private readonly Dictionary<UnityEngine.Object, string> objToTid = new Dictionary<UnityEngine.Object, string>();
		}

		#endregion //ObjRefCounting



		public static UnityEngine.Object Load( string name )
		{
			var cachedPrefab = refCounting.GetCachedObj( name );
			UnityEngine.Object obj = cachedPrefab;
			if( obj == null )
				obj = UnityEngine.Resources.Load( name );

			if (obj != null)
				refCounting.IncrementRefCount(name, obj);
			else
				Debug.Log("UnityResourcesLoader.Load: Unity resource is not loaded for " + name);

			return obj;
		}
		
		public static void LoadAsync( string name, Action<UnityEngine.Object> complete )
		{
			Dispatcher.Add(LoadCoroutine(name, complete));
		}

		private static IEnumerator LoadCoroutine(string name, Action<UnityEngine.Object> complete)
		{
			UnityEngine.Object unityObject = refCounting.GetCachedObj(name);

			// A cached object is used without waiting on a request. The count is raised whenever
			// an object is found, and complete still runs, with null, when nothing loaded.
			if (unityObject == null)
			{
				ResourceRequest request = Resources.LoadAsync(name);
				yield return request;
				unityObject = request.asset;
			}

			if (unityObject != null)
				refCounting.IncrementRefCount(name, unityObject);
			else
				Debug.Log("UnityResourcesLoader.LoadCoroutine: Unity resource is not loaded for " + name);

			if (complete != null)
				complete(unityObject);
		}

		public static void Unload( UnityEngine.Object unityObject )
		{
			int refCount = refCounting.DecrementRefCount( unityObject );
			if( refCount == 0 )
				Resources.UnloadAsset( unityObject );
		}

		private static IdentifiedObjectRefCounting refCounting = new IdentifiedObjectRefCounting();
	}
}
