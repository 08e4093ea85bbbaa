/*
 * Options for loading a material texture: an optional offset, scale and level of detail, each null
 * when unset.
 */
using UnityEngine;

namespace Evrerel
{
    public class LODMaterialTextureLoadParams : LODResourceLoadParams
    {
        public LODMaterialTextureLoadParams()
        {
        }

        public Vector2? TextureOffset { get; set; }
        public Vector2? TextureScale { get; set; }
        public int? LOD { get; set; }
    }
}
