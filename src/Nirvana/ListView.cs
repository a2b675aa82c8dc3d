using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Nirvana
{
    /// <summary>
    /// A scrolling list that shows one cell, made from the cell prefab, for each index in view and
    /// reuses the cells that leave the view. Subclasses lay the cells out.
    /// </summary>
    public abstract class ListView : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("The scroll rect of this list.")]
        private ScrollRect scrollRect;

        [SerializeField]
        [Tooltip("The prefab of each cell.")]
        private GameObject cellPrefab;

        private int cellCount;
        private bool contentDirty = true;
        private Dictionary<int, GameObject> activeCells = new Dictionary<int, GameObject>();
        private Stack<GameObject> freeCells = new Stack<GameObject>();
        private List<int> leavingCells = new List<int>();

        public ScrollRect ScrollRect { get { return this.scrollRect; } }

        public RectTransform ScrollContent { get { return this.scrollRect.content; } }

        public RectTransform ScrollView { get { return this.scrollRect.viewport; } }

        /// <summary>
        /// How many cells the list holds.
        /// </summary>
        public int CellCount
        {
            get { return this.cellCount; }
            set
            {
                this.cellCount = value;
                this.contentDirty = true;
            }
        }

        /// <summary>
        /// Fills a cell with the data of its index when the cell is shown.
        /// </summary>
        public Action<GameObject, int> CellFiller { get; set; }

        protected abstract Vector2 CalculateContentSize(int cellCount);

        /// <summary>
        /// The cells from startIndex up to, not including, endIndex are in view.
        /// </summary>
        protected abstract void CalculateCurrentActiveCellRange(Vector2 scrollPosition, out int startIndex, out int endIndex);

        protected abstract void LayoutCell(GameObject cell, int index);

        protected abstract Vector2 GetCellPositionAtIndex(int index);

        protected abstract void UpdateCell(GameObject cell, int index);

        protected abstract void UpdateSnapping();

        private void Update()
        {
            // A new cell count resizes the content and lays every shown cell out again.
            if (this.contentDirty)
            {
                this.ScrollContent.sizeDelta = this.CalculateContentSize(this.cellCount);
                this.contentDirty = false;
                this.leavingCells.AddRange(this.activeCells.Keys);
            }

            int startIndex, endIndex;
            this.CalculateCurrentActiveCellRange(this.ScrollRect.normalizedPosition, out startIndex, out endIndex);
            startIndex = Mathf.Max(startIndex, 0);
            endIndex = Mathf.Min(endIndex, this.cellCount);

            foreach (KeyValuePair<int, GameObject> pair in this.activeCells)
            {
                if (pair.Key < startIndex || pair.Key >= endIndex)
                    this.leavingCells.Add(pair.Key);
            }

            foreach (int index in this.leavingCells)
            {
                GameObject cell;
                if (this.activeCells.TryGetValue(index, out cell))
                {
                    cell.SetActive(false);
                    this.freeCells.Push(cell);
                    this.activeCells.Remove(index);
                }
            }
            this.leavingCells.Clear();

            for (int i = startIndex; i < endIndex; i++)
            {
                if (this.activeCells.ContainsKey(i))
                    continue;

                GameObject cell = this.freeCells.Count > 0 ? this.freeCells.Pop() : Instantiate(this.cellPrefab, this.ScrollContent);
                cell.SetActive(true);
                this.LayoutCell(cell, i);
                if (this.CellFiller != null)
                    this.CellFiller(cell, i);
                this.activeCells.Add(i, cell);
            }

            foreach (KeyValuePair<int, GameObject> pair in this.activeCells)
                this.UpdateCell(pair.Value, pair.Key);

            this.UpdateSnapping();
        }
    }
}
