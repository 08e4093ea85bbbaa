/*
 * Loads typed assets from asset bundles on the dispatcher, sharing each bundle among callers by
 * path with a reference count. LoadAssetFromBundle queues a coroutine that reuses a cached bundle
 * or downloads it, takes a reference, loads the named asset and passes the asset and bundle to the
 * callback. Failures pass nulls instead. Every successful callback owns one reference, which must
 * be returned through UnloadBundle; the bundle is unloaded when the count reaches zero.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Evrerel
{
    public static class AssetLoader
    {
        public delegate void CompleteBundleDelegate<T>(T asset, AssetBundle bundle);

        private static IdentifiedObjectRefCounting refCounting = new IdentifiedObjectRefCounting();

        public static void LoadAssetFromBundle<T>(string path, string name, CompleteBundleDelegate<T> complete) where T : class
        {
            // When the check reports the file missing, nothing is queued; a null result still goes
            // on to load.
            bool? exists = Utils.IsFileExists(path, () => complete(null, null));
            if (exists.HasValue && !exists.Value)
            {
                return;
            }

            path = Utils.AddAssetBundlePrefix(path);

            Dispatcher.Add(LoadFromBundle(path, name, complete));
        }

        public static void UnloadBundle(AssetBundle bundle)
        {
            Dispatcher.Add(() =>
            {
                // Decrements on the dispatcher, so the release is ordered with pending loads; a
                // bundle unknown to the counter gives -1 and stays loaded.
                int rc = refCounting.DecrementRefCount(bundle);
                if (rc == 0)
                    bundle.Unload(true);
            });
        }

        private static IEnumerator LoadFromBundle<T>(string path, string name, CompleteBundleDelegate<T> complete) where T : class
        {
            AssetBundle bundle = refCounting.GetCachedObj(path);
            if (bundle == null)
            {
                WWW www = new WWW(path);
                yield return www;
                if (www.error == null)
                {
                    // Checks the cache again after the download, because another load of the same
                    // path may have stored a bundle meanwhile, so one bundle object stays
                    // registered per path.
                    bundle = refCounting.GetCachedObj(path);
                    if (bundle == null)
                        bundle = www.assetBundle;
                }
                else
                {
                    Debug.Log("AssetLoader.LoadFromBundle: " + path + " ERROR: " + www.error);
                }
                www.Dispose();
            }

            if (bundle != null)
            {
                // The reference is taken before the asset load yields, so an UnloadBundle from
                // another holder in the meantime cannot bring the count to zero.
                refCounting.IncrementRefCount(path, bundle);
                AssetBundleRequest request = bundle.LoadAsync(name, typeof(T));
                yield return request;
                UnityEngine.Object asset = request.asset;
                if (asset == null)
                {
                    Debug.Log("AssetLoader.LoadFromBundle: " + path + " error when loading asset from bundle: " + name);
                    // Returns the reference just taken, since the caller receives no bundle to
                    // release.
                    UnloadBundle(bundle);
                    complete(null, null);
                }
                else
                {
                    complete(asset as T, bundle);
                }
            }
            else
            {
                complete(null, null);
            }
        }

        /// <summary>
        /// Keeps two maps in step: path to bundle and count, and bundle back to path, so releasing
        /// needs only the bundle. Entries exist only while the count is above zero.
        /// </summary>
        private class IdentifiedObjectRefCounting
        {
            private struct ObjRefCount
            {
                public AssetBundle Obj { get; set; }

                public int RefCount { get; set; }
            }

            private readonly Dictionary<string, ObjRefCount> idToObjRefCount;
            private readonly Dictionary<AssetBundle, string> objToTid;

            public IdentifiedObjectRefCounting()
            {
                idToObjRefCount = new Dictionary<string, ObjRefCount>();
                objToTid = new Dictionary<AssetBundle, string>();
            }

            public AssetBundle GetCachedObj(string id)
            {
                ObjRefCount orc;
                idToObjRefCount.TryGetValue(id, out orc);
                // A missing id leaves the default struct, so this returns null.
                return orc.Obj;
            }

            /// <summary>
            /// Stores obj only on the first reference; later calls for the same id just count. For
            /// example, two loads of one path give 1 then 2, and two decrements give 1, then 0 with
            /// both entries removed.
            /// </summary>
            public int IncrementRefCount(string id, AssetBundle obj = null)
            {
                ObjRefCount orc;
                idToObjRefCount.TryGetValue(id, out orc);
                if (orc.Obj == null)
                {
                    orc.Obj = obj;
                    objToTid[obj] = id;
                }
                orc.RefCount++;
                idToObjRefCount[id] = orc;
                return orc.RefCount;
            }

            public int DecrementRefCount(AssetBundle obj)
            {
                string id;
                if (!objToTid.TryGetValue(obj, out id))
                {
                    Debug.Log("IdentifiedObjectRefCounting.DecrementRefCount: ref count is already 0 for " + obj.ToString());
                    return -1;
                }

                ObjRefCount orc;
                idToObjRefCount.TryGetValue(id, out orc);
                orc.RefCount--;
                if (orc.RefCount == 0)
                {
                    idToObjRefCount.Remove(id);
                    objToTid.Remove(obj);
                }
                else
                {
                    idToObjRefCount[id] = orc;
                }
                return orc.RefCount;
            }
        }
    }
}
