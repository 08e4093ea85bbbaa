/*
 * Wraps a Unity GameObject as a resource in the LOD system, passing no level to the base.
 */
using UnityEngine;

namespace Evrerel
{
    public class LODGameObject : LODSimpleResource<GameObject> {


        public LODGameObject(GameObject go, LODResourceSourceTypes sourceTypeArg,
                          AssetBundle assetBundleArg = null) 
            : base(go, null, sourceTypeArg, assetBundleArg) {}

    }
}
