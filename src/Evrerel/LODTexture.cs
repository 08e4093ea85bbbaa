/*
 * Wraps a Texture as an LOD resource, optionally tied to a TextureManager reference that disposal
 * releases by name and size.
 */
using UnityEngine;

namespace Evrerel
{
    public class LODTexture : LODSimpleResource<Texture> 
    {
        private bool isDisposed = false;

        private string nameForTextureManager = null;
        private int desiredSize = 0;


        public LODTexture(Texture texture, int? lod, LODResourceSourceTypes sourceTypeArg,
                               AssetBundle assetBundleArg = null) 
            : base(texture, lod, sourceTypeArg, assetBundleArg) 
        {

		}

        /// <summary>
        /// Passes no asset bundle; the name and size are kept so Dispose can release the matching
        /// manager reference.
        /// </summary>
        public LODTexture(Texture texture, int? lod, LODResourceSourceTypes sourceTypeArg,
                      string nameForTextureManagerArg, int desiredSizeArg) 
            : base(texture, lod, sourceTypeArg, null) {

            nameForTextureManager = nameForTextureManagerArg;
            desiredSize = desiredSizeArg;

		}

        protected override void Dispose(bool disposing) {
            // Makes repeated Dispose calls return early, so RemoveRef is queued and base disposal
            // runs at most once.
            if (isDisposed) {
                return;
            }

            // Textures from the first constructor have no name, so no manager reference is
            // released.
            if (nameForTextureManager != null) {
                Dispatcher.Add(() => {
                    TextureManager.Instance.RemoveRef(nameForTextureManager, desiredSize);
                });
            }

            base.Dispose(disposing);

            isDisposed = true;
        }

    }
}
