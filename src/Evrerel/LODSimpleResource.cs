/*
 * Wraps one Unity object along with how it was loaded and an optional asset bundle. On the first
 * dispose it queues release work through Dispatcher, then calls the base dispose.
 */
using System;
using UnityEngine;

namespace Evrerel
{
    public class LODSimpleResource<T> : LODResource<T> where T : UnityEngine.Object
    {
        /// <summary>
        /// Each class in the hierarchy keeps its own private flag, so every level guards its own
        /// cleanup.
        /// </summary>
        private bool isDisposed;
        protected LODResourceSourceTypes sourceType;
        private AssetBundle assetBundle;

        public LODSimpleResource(T asset, int? lod, LODResourceSourceTypes sourceTypeArg, AssetBundle assetBundleArg = null)
            : base(asset, lod)
        {
            sourceType = sourceTypeArg;
            assetBundle = assetBundleArg;
        }

        protected override void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (sourceType == LODResourceSourceTypes.UnityResource)
            {
                var asset = this.Asset;
                // Only Resources-loaded assets are unloaded; the queued action captures the local copy.
                Dispatcher.Add(() => UnityResourcesLoader.Unload(asset));
            }

            // The bundle unload is queued whatever the source type. The closure reads the field
            // when it runs, and setting it to null makes any later run of the closure do nothing.
            Dispatcher.Add(() =>
            {
                if (assetBundle != null)
                {
                    AssetLoader.UnloadBundle(assetBundle);
                    assetBundle = null;
                }
            });

            base.Dispose(disposing);
            isDisposed = true;
        }
    }
}
