using System.Collections.Generic;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A GridContainer inside a ScrollRect: cells go into the scroll content and flow left to right,
/// wrapping when the row is full; the "Down" adds start a new row. The list scrolls to keep the
/// selected row in view.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class UIList : GridContainer
{
    /// <summary>
    /// When set, decides which row counts as selected (e.g. a row whose child button is selected).
    /// </summary>
    public FindFunc Checker;

    // Parallel to Data: whether the cell starts a new row.
    readonly List<bool> Breaks = new();

    GameObject LastSelected;

    protected override RectTransform Content => GetComponent<ScrollRect>().content;

    protected override bool IsSelected(GameObject obj) => Checker != null ? Checker(obj) : base.IsSelected(obj);

    public override void Clear()
    {
        base.Clear();
        Breaks.Clear();
        LastSelected = null;
        SetY(0);
    }

    public override GameObject Add<T>(GameObject prefab, Render<T> render, T data) => Add(prefab, render, data, false);

    public GameObject AddDown<T>(GameObject prefab, Render<T> render, T data) => Add(prefab, render, data, true);

    public void AddDownRange<T>(GameObject prefab, Render<T> render, List<T> data)
    {
        for (int i = 0; i < data.Count; i++)
            Add(prefab, render, data[i], i == 0);
    }

    GameObject Add<T>(GameObject prefab, Render<T> render, T data, bool down)
    {
        var g = Instantiate(prefab);
        g.GetComponent<RectTransform>().SetParent(Content, false);
        if (render != null)
            render(g, data);
        Data.Add(g);
        Breaks.Add(down);
        Layout();
        return g;
    }

    /// <summary>
    /// Re-renders the cells from index start with data, reusing existing cells, removing the extra
    /// ones and adding the missing ones.
    /// </summary>
    public void UpdateData<T>(GameObject prefab, Render<T> render, List<T> data, int start = 0) => UpdateData(prefab, render, data, start, false);

    /// <summary>
    /// As UpdateData, with the cells from start beginning a new row.
    /// </summary>
    public void UpdateDownData<T>(GameObject prefab, Render<T> render, List<T> data, int start) => UpdateData(prefab, render, data, start, true);

    void UpdateData<T>(GameObject prefab, Render<T> render, List<T> data, int start, bool down)
    {
        if (data == null)
            return;
        var existing = Mathf.Max(0, Data.Count - start);
        for (int i = 0; i < Mathf.Min(data.Count, existing); i++)
            render(Data[start + i], data[i]);
        // Focus moves to the last kept cell before the focused one is destroyed.
        if (data.Count > 0 && existing > data.Count && SelectedIndex >= start + data.Count)
            InputHandler.Focused = Data[start + data.Count - 1];
        while (Data.Count > start + data.Count)
        {
            Destroy(Data[Data.Count - 1]);
            Data.RemoveAt(Data.Count - 1);
            Breaks.RemoveAt(Breaks.Count - 1);
        }
        for (int i = existing; i < data.Count; i++)
            Add(prefab, render, data[i], down && i == 0);
        Layout();
    }

    /// <summary>
    /// False when there is no cell at index. A removed selected cell hands focus to the cell now
    /// in its place.
    /// </summary>
    public bool Remove(int index)
    {
        if (index < 0 || index >= Data.Count)
            return false;
        var selected = IsSelected(Data[index]);
        Destroy(Data[index]);
        Data.RemoveAt(index);
        Breaks.RemoveAt(index);
        Layout();
        if (selected && Data.Count > 0)
            InputHandler.Focused = Data[Mathf.Min(index, Data.Count - 1)];
        return true;
    }

    public void SetY(float y) => ConsoleScroll.SetY(GetComponent<ScrollRect>(), y);

    public void AdjustY(float top, float bottom) => ConsoleScroll.AdjustY(GetComponent<ScrollRect>(), top, bottom);

    public void MoveToEnd() => ConsoleScroll.MoveToEnd(GetComponent<ScrollRect>());

    /// <summary>
    /// Places every cell from the top-left and sizes the content to the lowest cell.
    /// </summary>
    void Layout()
    {
        var width = Content.rect.width;
        float x = 0, rowTop = 0, bottom = 0;
        for (int i = 0; i < Data.Count; i++)
        {
            var rt = Data[i].GetComponent<RectTransform>();
            if (i > 0 && (Breaks[i] || x + rt.rect.width > width))
            {
                x = 0;
                rowTop = bottom;
            }
            rt.anchoredPosition = new Vector2(x, -rowTop);
            x += rt.rect.width;
            bottom = Mathf.Max(bottom, rowTop + rt.rect.height);
        }
        Content.sizeDelta = new Vector2(Content.sizeDelta.x, bottom);
    }

    /// <summary>
    /// Scrolls only when the selection changes, so the user can still scroll freely.
    /// </summary>
    void Update()
    {
        var selected = Selected;
        if (selected == LastSelected || !selected)
            return;
        LastSelected = selected;
        var rt = selected.GetComponent<RectTransform>();
        AdjustY(-rt.anchoredPosition.y, -rt.anchoredPosition.y + rt.rect.height);
    }
}
