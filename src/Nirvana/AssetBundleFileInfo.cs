/*
 * Keeps a name-to-size table parsed from whitespace-separated name and integer pairs, and tracks
 * at most one pending web download of that text. RequestLoad hands out the same pending request
 * until ReleasePendingLoad clears it; once ParseSizes succeeds, requests get a WaitLoadFileInfo
 * built without a web request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Networking;

namespace Nirvana
{
    public sealed class AssetBundleFileInfo
    {
        private bool is_loaded = false;
        private WaitLoadFileInfo load_info = null;

		private readonly Dictionary<string, int> file_size = new Dictionary<string, int>(StringComparer.Ordinal);

        public AssetBundleFileInfo()
        {
        }

		/// <summary>
		/// Unknown names give 0, the same as an entry whose size is zero.
		/// </summary>
		public int GetSize(string name)
		{
			int value;
			if (file_size.TryGetValue(name, out value))
			{
				return value;
			}

			return 0;
		}

        internal bool IsLoaded()
        {
            return is_loaded;
        }

        internal bool HasPendingLoad()
        {
            return load_info != null;
        }

        internal WaitLoadFileInfo RequestLoad(string file_path)
        {
            // Repeat callers share the in-flight request rather than starting another download.
            if (load_info != null)
            {
                return load_info;
            }
            if (IsLoaded())
            {
                return new WaitLoadFileInfo(this);
            }

			var loader = UnityWebRequest.Get(file_path);
			var async_operation = loader.Send();
			load_info = new WaitLoadFileInfo(this, loader, async_operation);
            return load_info;
        }

        internal void ReleasePendingLoad()
        {
            Assert.IsNotNull(load_info);
            load_info = null;
        }

        internal bool ParseSizes(string config_data)
        {
			// If parsing fails below, the pairs added before the failure remain and is_loaded
			// stays unchanged.
			file_size.Clear();
			string[] tokens = config_data.Split(new char[]{'\n',' '}, StringSplitOptions.RemoveEmptyEntries);
			// For example, "a 10\nb 20" splits into four tokens, giving a=10 and b=20; an odd
			// token count rejects the whole text.
			if(tokens.Length % 2 != 0)
			{
				return false;
			}
			for(int i = 0; i < tokens.Length; i += 2)
			{
				string key = tokens[i];

				int value;
				if(!int.TryParse(tokens[i + 1], out value))
				{
					return false;
				}
				// A repeated name makes Add throw.
				file_size.Add(key, value);
			}

			is_loaded = true;
			return true;
        }
    }
}
