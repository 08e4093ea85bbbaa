/*
 * Mesh resource with no logic of its own, so its disposal follows the simple-resource rules.
 */
using UnityEngine;

namespace Evrerel
{
    public class LODMesh : LODSimpleResource<Mesh>
    {
        public LODMesh(Mesh mesh, int? lod, LODResourceSourceTypes sourceTypeArg, AssetBundle assetBundleArg = null)
            : base(mesh, lod, sourceTypeArg, assetBundleArg)
        {
        }
    }
}
