/*
 * Lays out instantiated prefab cells in a grid under this RectTransform and keeps them in Data in
 * insertion order. GetCell derives each cell's grid position from its index in Data, using either
 * the container and cell sizes or a fixed Width or Height. UpDown chooses column-first or
 * row-first order. Init rebuilds the cells from a list, while UpdateData re-renders existing cells
 * and adds or destroys cells to match a new list. The Fit methods resize Content to enclose the
 * cells, and selection is read from the EventSystem's selected object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Syvovan.UI
{
    public class GridContainer : MonoBehaviour
    {
        public delegate void ApplyFunc(GameObject obj);
        public delegate bool FindFunc(GameObject obj);
        public delegate void Render<T>(GameObject obj, T data);

        /// <summary>
        /// Positions are set once in Add from the count at that moment, so a cell's index here must
        /// match where it was placed.
        /// </summary>
        public List<GameObject> Data { get; } = new();
        public int Width;
        public int Height;
        /// <summary>
        /// True fills columns top to bottom, false fills rows left to right; -1 in Width or Height
        /// means that dimension is not fixed.
        /// </summary>
        public bool UpDown;

        public GameObject Selected
        {
            get
            {
                foreach (var obj in Data)
                    if (IsSelected(obj))
                        return obj;
                return null;
            }
        }

        public int SelectedIndex
        {
            get
            {
                for (int i = 0; i < Data.Count; i++)
                    if (IsSelected(Data[i]))
                        return i;
                return -1;
            }
        }

        /// <summary>
        /// Selected, SelectedIndex and UpdateData all rely on this check, so an override changes
        /// what they treat as selected.
        /// </summary>
        protected virtual bool IsSelected(GameObject obj) => obj == EventSystem.current.currentSelectedGameObject;

        /// <summary>
        /// The rect the cells are placed in and sized by the Fit methods.
        /// </summary>
        protected virtual RectTransform Content => GetComponent<RectTransform>();

        public GameObject Get(int idx)
        {
            if (idx < 0 || idx >= Data.Count)
                return null;
            return Data[idx];
        }

        public GameObject Find(FindFunc func)
        {
            foreach (var obj in Data)
                if (func(obj))
                    return obj;
            return null;
        }

        /// <summary>
        /// Uses the prefab's rect size; a 500 by 300 container with 100 by 100 cells gives 5
        /// columns times 3 rows, 15.
        /// </summary>
        public int MaxCount(GameObject prefab)
        {
            var prt = prefab.GetComponent<RectTransform>();
            float cellWidth = prt.rect.width;
            float cellHeight = prt.rect.height;
            int col = Mathf.FloorToInt(GetComponent<RectTransform>().rect.width / cellWidth);
            int row = Mathf.FloorToInt(GetComponent<RectTransform>().rect.height / cellHeight);
            return col * row;
        }

        public void FitBest()
        {
            float width = 0;
            float height = 0;
            foreach (var data in Data)
            {
                var rt = data.GetComponent<RectTransform>();
                // Cells grow right and down from the top-left, so y positions are negative and
                // negated here. A cell at (200, -100) sized 100 by 50 reaches width 300 and height
                // 150, and an empty Data gives 0 by 0.
                width = Mathf.Max(width, rt.anchoredPosition.x + rt.rect.width);
                height = Mathf.Max(height, -rt.anchoredPosition.y + rt.rect.height);
            }
            Content.sizeDelta = new(width, height);
        }

        public void FitWidth()
        {
            float width = 0;
            foreach (var data in Data)
            {
                var rt = data.GetComponent<RectTransform>();
                width = Mathf.Max(width, rt.anchoredPosition.x + rt.rect.width);
            }
            Content.sizeDelta = new(width, Content.sizeDelta.y);
        }

        public void FitHeight()
        {
            float height = 0;
            foreach (var data in Data)
            {
                var rt = data.GetComponent<RectTransform>();
                height = Mathf.Max(height, -rt.anchoredPosition.y + rt.rect.height);
            }
            Content.sizeDelta = new(Content.sizeDelta.x, height);
        }

        public virtual void Clear()
        {
            foreach (var obj in Data)
                Destroy(obj);
            Data.Clear();
        }

        public void Apply(ApplyFunc apply)
        {
            foreach (var obj in Data)
                apply(obj);
        }

        public void UpdateData<T>(GameObject prefab, Render<T> render, List<T> data)
        {
            if (data == null)
                return;
            // Existing cells are re-rendered in place; only the difference in count creates or
            // destroys objects.
            for (int i = 0; i < Mathf.Min(data.Count, Data.Count); i++)
                render(Data[i], data[i]);
            // If the selected cell is about to be destroyed, selection moves to the last cell that
            // stays. Shrinking from 8 to 5 cells with index 6 selected moves it to index 4. An
            // empty list skips this step.
            if (data.Count > 0 && Data.Count > data.Count && SelectedIndex >= data.Count)
            {
                InputHandler.Focused = Data[data.Count - 1];
                EventSystem.current.SetSelectedGameObject(Data[data.Count - 1]);
            }
            while (Data.Count > data.Count)
            {
                Destroy(Data[Data.Count - 1]);
                Data.RemoveAt(Data.Count - 1);
            }
            for (int i = Data.Count; i < data.Count; i++)
                Add(prefab, render, data[i]);
        }

        public void Init<T>(GameObject prefab, Render<T> render, List<T> data)
        {
            // Unlike UpdateData, a null list still clears the existing cells.
            Clear();
            if (data == null)
                return;
            foreach (var e in data)
                Add(prefab, render, e);
        }

        public virtual GameObject Add<T>(GameObject prefab, Render<T> render, T data)
        {
            var prt = prefab.GetComponent<RectTransform>();
            float cellWidth = prt.rect.width;
            float cellHeight = prt.rect.height;
            // GetCell runs before Data.Add, so the prefab, not being in Data, gets index
            // Data.Count, the next free slot.
            Vector2Int cell = GetCell(prefab);
            var g = Instantiate(prefab);
            g.GetComponent<RectTransform>().SetParent(transform, false);
            // x grows to the right, and y grows downward as a negative anchored y.
            g.GetComponent<RectTransform>().anchoredPosition = new Vector2(cellWidth * cell.x, -cellHeight * cell.y);
            if (render != null)
                render(g, data);
            Data.Add(g);
            return g;
        }

        /// <summary>
        /// In row-first order with Width fixed, Width is the column count. In column-first order or
        /// with Height fixed, the rightmost column is the largest x of any cell. Otherwise the
        /// count fitted by the container width is kept.
        /// </summary>
        public bool IsRightMost(GameObject obj)
        {
            float cellWidth = obj.GetComponent<RectTransform>().sizeDelta.x;
            // The column count, matching the wrapping used by GetCell.
            int columns = Mathf.FloorToInt(GetComponent<RectTransform>().rect.width / cellWidth);
            var cell = GetCell(obj);
            if (!UpDown && Width != -1)
                columns = Width;
            else if (UpDown || Height != -1)
            {
                columns = cell.x + 1;
                foreach (var o in Data)
                    columns = Mathf.Max(columns, GetCell(o).x + 1);
            }
            return cell.x == columns - 1;
        }

        public Vector2Int GetCell(GameObject obj)
        {
            var prt = obj.GetComponent<RectTransform>();
            float cellWidth = prt.sizeDelta.x;
            float cellHeight = prt.sizeDelta.y;
            int col = Mathf.FloorToInt(GetComponent<RectTransform>().rect.width / cellWidth);
            int row = Mathf.FloorToInt(GetComponent<RectTransform>().rect.height / cellHeight);
            // A cell not in Data, such as a prefab about to be added, is placed at index
            // Data.Count.
            int idx = Data.FindIndex(o => o == obj);
            if (idx == -1)
                idx = Data.Count;
            int x, y;
            // Column-first with nothing fixed fills each column with as many rows as fit: 3 rows
            // put index 7 at column 2, row 1. With only Width set, every cell stacks in column 0.
            // With Height set, columns wrap after Height cells.
            if (UpDown)
            {
                if (Height == -1 && Width == -1)
                {
                    x = idx / row;
                    y = idx % row;
                }
                else if (Height == -1)
                {
                    x = 0;
                    y = idx;
                }
                else
                {
                    x = idx / Height;
                    y = idx % Height;
                }
            }
            else
            {
                // Row-first with nothing fixed wraps at the fitted column count. With only Height
                // set, all cells share row 0. With Width set, Width 3 puts index 7 at column 1,
                // row 2.
                if (Height == -1 && Width == -1)
                {
                    x = idx % col;
                    y = idx / col;
                }
                else if (Width == -1)
                {
                    x = idx;
                    y = 0;
                }
                else
                {
                    x = idx % Width;
                    y = idx / Width;
                }
            }
            return new(x, y);
        }

        public void Select(int index)
        {
            // Indexes past the end are ignored.
            if (index >= Data.Count)
                return;
            EventSystem.current.SetSelectedGameObject(Data[index]);
        }

    }

}
