using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Nirvana
{
    /// <summary>
    /// Manage all UI widget to make finding UI widget faster.
    /// </summary>
    public class UINameBind : MonoBehaviour
    {
        [Tooltip("The bind list.")]
        [SerializeField]
        private BindPair[] binds;
        private Dictionary<string, GameObject> nameToGo;
        private static Comparison<BindPair> sortComparison;

        /// <summary>
        /// Builds the name map lazily on first use, so the cost is paid once per instance rather
        /// than in Awake.
        /// </summary>
        private Dictionary<string, GameObject> GetNameMap()
        {
            if (nameToGo == null)
            {
                nameToGo = new Dictionary<string, GameObject>();
                if (binds != null)
                {
                    foreach (var pair in binds)
                    {
                        // A duplicate name fails the assertion in builds where assertions are
                        // enabled; otherwise Add throws on the repeated key.
                        Assert.IsFalse(
                            nameToGo.ContainsKey(pair.Name));
                        nameToGo.Add(pair.Name, pair.Widget);
                    }
                    // The serialized array stays, since Sort, Search and GetAllKeys still read it.
                }
            }
            return nameToGo;
        }

        /// <summary>
        /// Finds the UI widget by the specified key.
        /// </summary>
        /// <returns>The widget, or null if none is bound to the key.</returns>
        /// <param name="key">The name of the bind.</param>
        public GameObject Find(string key)
        {
            GameObject widget;
            // Unknown keys yield null instead of throwing, so callers must check the result.
            if (GetNameMap().TryGetValue(key, out widget))
            {
                return widget;
            }
            return null;
        }

        /// <summary>
        /// Sort this instance.
        /// </summary>
        public void Sort()
        {
            // The comparison delegate is cached in a static so repeated sorts do not allocate a
            // new delegate.
            if (sortComparison == null)
            {
                sortComparison = new Comparison<BindPair>(CompareByName);
            }
            // The order follows string.CompareTo, which is culture-sensitive, so it can differ
            // between locales.
            Array.Sort(binds, sortComparison);
        }

        /// <summary>
        /// Search name start with key.
        /// </summary>
        /// <param name="key">A prefix that start with key.</param>
        /// <returns>BindPair list.</returns>
        public BindPair[] Search(string key)
        {
            var pairList = new List<BindPair>();
            foreach (var pair in this.binds)
            {
                // StartsWith with no comparison argument is culture-sensitive; an empty key
                // matches every name.
                if (pair.Name.StartsWith(key))
                {
                    pairList.Add(pair);
                }
            }

            return pairList.ToArray();
        }

        /// <summary>
        /// Gets all keys.
        /// </summary>
        /// <returns>All keys.</returns>
        public BindPair[] GetAllKeys()
        {
            // Returns a copy, so callers can modify the result without reordering the serialized
            // binds.
            var pairList = new List<BindPair>();
            foreach (var pair in this.binds)
            {
                pairList.Add(pair);
            }

            return pairList.ToArray();
        }

        private static int CompareByName(BindPair left, BindPair right)
        {
            return left.Name.CompareTo(right.Name);
        }

        /// <summary>
        /// A type of name bind with the UI widget.
        /// </summary>
        [Serializable]
        public struct BindPair
        {
            [Tooltip("The name of this bind.")]
            public string Name;

            [Tooltip("The widget of this UI.")]
            public GameObject Widget;
        }
    }
}
