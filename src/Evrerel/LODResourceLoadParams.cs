/*
 * Groups optional locations for loading one resource: a server prefix, a Unity resource path, and
 * asset bundle and file paths or URIs for streaming assets, server, download and local sources.
 */
using UnityEngine;

namespace Evrerel
{
    public class LODResourceLoadParams
    {

        public string ServerPrefix { get; set; }
        public string UnityResourcePath { get; set; }
        public string StreamingAssetsAssetBundlePath { get; set; }
        public string StreamingAsseetsFilePath { get; set; }
        public string ServerAssetBundleUri { get; set; }
        public string ServerFileUri { get; set; }
        public string DownloadAssetBundlePath { get; set; }
        public string DownloadFilePath { get; set; }
        public string LocalAssetBundlePath { get; set; }
        public string LocalFilePath { get; set; }

        /// <summary>
        /// Every property starts null, so callers set only the locations that apply.
        /// </summary>
        public LODResourceLoadParams()
        {

        }
    }
}
