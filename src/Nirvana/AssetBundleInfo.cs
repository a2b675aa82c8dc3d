/*
 * Holds the bundle name lists from a cache query and derives from them whether everything is
 * already cached.
 */
using System.Security.Cryptography;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

namespace Nirvana
{
    /// <summary>
    /// 文件信息
    /// </summary>
    public class AssetBundleInfo
    {
        /// <summary>
        /// 缓存的AssetBundle
        /// </summary>
        public string[] CachedBundles { get; internal set; }
        
        /// <summary>
        /// 未缓存的AssetBundle
        /// </summary>
        public string[] UnCachedBundles { get; internal set; }

        /// <summary>
        /// 下载中的Bundles
        /// </summary>
        public string[] DownloadingBundles { get; internal set; }

        /// <summary>
        /// 缓存状态
        /// </summary>
        public bool IsCached
        {
            get
            {
                // Null and empty count the same and CachedBundles plays no part, so an empty
                // UnCachedBundles with DownloadingBundles {"a"} still gives false.
                return (UnCachedBundles == null || UnCachedBundles.Length == 0) && (DownloadingBundles == null || DownloadingBundles.Length == 0);
            }
        }
    }
}
