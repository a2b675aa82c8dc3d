/*
 * Lets a coroutine yield until a bundle update finishes, then loads bundle file info from a cache
 * provider into the AssetBundleManager. The keepWaiting getter polls the wrapped
 * WaitUpdateAssetBundle. Once that finishes, its error is copied, or else the provider's content
 * is passed to CacheBundleInfo, and Error reports any failure.
 */
using Nirvana.A;
using UnityEngine;

namespace Nirvana
{
    /// <summary>
    ///     用来作为Unity协程返回值的类
    /// </summary>
    public sealed class WaitLoadBundleFileInfo : CustomYieldInstruction
    {
        private WaitUpdateAssetBundle m_WaitUpdateAssetBundle;
        private AssetBundleManager    m_AssetBundleManager;
        private ICacheProvider        m_Provider;
        private string                m_Error;

        /// <summary>
        /// Error
        /// </summary>
        public string Error
        {
            get
            {
                return m_Error;
            }
            private set
            {
                m_Error = value;
            }
        }

        /// <summary>
        /// 继续等待
        /// </summary>
        public override bool keepWaiting
        {
            get
            {
                // When built with the parameterless constructor there is nothing to wait on, so it
                // ends at once with Error null.
                if (m_WaitUpdateAssetBundle == null)
                {
                    return false;
                }
                if (!m_WaitUpdateAssetBundle.keepWaiting)
                {
                    if (m_WaitUpdateAssetBundle.Error == null)
                    {
                        var data = m_Provider.GetContent();
                        // Missing or zero-length content is recorded as an error instead of being
                        // cached.
                        if (data == null || data.Length == 0)
                        {
                            Error = "Load from cache error!File info data is empty!";
                        }
                        else
                        {
                            m_AssetBundleManager.CacheBundleInfo(data);
                        }
                    }
                    else
                    {
                        Error = m_WaitUpdateAssetBundle.Error;
                    }
                    // The wait is done either way; callers check Error after the yield.
                    return false;
                }
                return true;
            }
        }

        internal WaitLoadBundleFileInfo(WaitUpdateAssetBundle waitUpdate, AssetBundleManager bundleMgr, ICacheProvider provider)
        {
            m_WaitUpdateAssetBundle = waitUpdate;
            m_AssetBundleManager    = bundleMgr;
            m_Provider              = provider;
        }

        internal WaitLoadBundleFileInfo()
        {
        }
    }
}
