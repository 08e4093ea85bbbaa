using UnityEngine;

namespace Evrerel
{
    //
    // LODResourceSourceTypes
    //
    // Defines the types of path prefixes handled by ResourceManager.
    //
    public enum LODResourceSourceTypes {
        /// <summary>
        /// Declared order fixes the values 0 to 6, and inserting a member shifts every later value.
        /// </summary>
        UnityResource,
        StreamingAssetsFile,
        StreamingAssetsAssetBundle,
        DownloadableFile,
        DownloadableAssetBundle,
        LocalFile,
        LocalAssetBundle
    };
}
