/*
 * Maps bundle names to their recorded size and MD5. The map is built either from a
 * binary-serialized Data array or from an array passed in directly, and it answers lookups by
 * name. Both constructors fill the same dictionary, and the getters return fixed defaults for
 * names that are not present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Nirvana.A;
using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// AssetBundle打包信息
    /// </summary>
    public class BundleFileInfo
    {
        /// <summary>
        /// Bundle文件信息
        /// </summary>
        [Serializable]
        public class Data
        {
            /// <summary>
            /// Bundle名字
            /// </summary>
            [SerializeField]
            public string bundleName;

            /// <summary>
            /// 大小
            /// </summary>
            [SerializeField]
            public int size;

            /// <summary>
            /// Md5
            /// </summary>
            [SerializeField]
            public string md5;
        }

        private Dictionary<string, Data> m_FileInfos;

        public BundleFileInfo(byte[] data)
        {
            m_FileInfos = new Dictionary<string, Data>();
            var formatter = new BinaryFormatter();
            // The binder resolves type names during deserialization; the payload is expected to
            // deserialize to a Data array.
            formatter.Binder = new BundleFileInfoTypeBinder();
            MemoryStream stream = new MemoryStream();
            stream.Write(data, 0, data.Length);
            // Rewind after writing so Deserialize reads from the start of the bytes.
            stream.Position = 0;
            var infos = formatter.Deserialize(stream) as Data[];
            foreach(var info in infos)
            {
                // Dictionary.Add throws on a repeated bundleName, so names in the data must be
                // unique.
                m_FileInfos.Add(info.bundleName, info);
            }
        }

        public BundleFileInfo(Data[] infoDatas)
        {
            m_FileInfos = new Dictionary<string, Data>();
            foreach (var data in infoDatas)
            {
                m_FileInfos.Add(data.bundleName, data);
            }
        }

        /// <summary>
        /// 获取文件大小
        /// </summary>
        public int GetSize(string bundleName)
        {
            Data data = null;
            if(m_FileInfos.TryGetValue(bundleName, out data))
            {
                return data.size;
            }
            // Unknown names report size 0 rather than throwing.
            return 0;
        }

        /// <summary>
        /// 获取MD5
        /// </summary>
        public string GetMd5(string bundleName)
        {
            Data data = null;
            if (m_FileInfos.TryGetValue(bundleName, out data))
            {
                return data.md5;
            }
            // Unknown names give an empty string.
            return string.Empty;
        }
    }
}
