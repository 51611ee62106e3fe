using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A line graph: values in ValueRect (x, y from its min) are mapped onto CoordRect (pixels of this
/// rect); each point after the first is joined to the one before by a line image.
/// </summary>
public class UILineGraph : MonoBehaviour
{
    public Rect CoordRect;
    public Rect ValueRect;

    public GameObject PointPrefab;
    public GameObject LinePrefab;
    public GameObject XLabelPrefab;
    public GameObject YLabelPrefab;
    public float LineWidth = 2;

    readonly List<GameObject> Parts = new();
    Vector2? Last;

    public Vector2 ToCoord(float x, float y)
    {
        return new Vector2(
            CoordRect.x + (x - ValueRect.x) / ValueRect.width * CoordRect.width,
            CoordRect.y + (y - ValueRect.y) / ValueRect.height * CoordRect.height);
    }

    public void Clear()
    {
        foreach (var part in Parts)
            Destroy(part);
        Parts.Clear();
        Last = null;
    }

    GameObject Place(GameObject prefab, Vector2 pos)
    {
        var obj = Instantiate(prefab);
        obj.transform.SetParent(transform, false);
        obj.GetComponent<RectTransform>().anchoredPosition = pos;
        Parts.Add(obj);
        return obj;
    }

    /// <summary>
    /// A label under the x axis at value x.
    /// </summary>
    public void SetXLabel(int x, string text)
    {
        var obj = Place(XLabelPrefab, new Vector2(ToCoord(x, ValueRect.y).x, CoordRect.y));
        obj.GetComponent<Text>().text = text;
    }

    /// <summary>
    /// A label left of the y axis at value y.
    /// </summary>
    public void SetYLabel(int y, string text)
    {
        var obj = Place(YLabelPrefab, new Vector2(CoordRect.x, ToCoord(ValueRect.x, y).y));
        obj.GetComponent<Text>().text = text;
    }

    public void AddPoint(float x, float y)
    {
        var pos = ToCoord(x, y);
        if (Last.HasValue)
        {
            var from = Last.Value;
            var line = Place(LinePrefab, (from + pos) / 2);
            var delta = pos - from;
            line.GetComponent<RectTransform>().sizeDelta = new Vector2(delta.magnitude, LineWidth);
            line.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg);
        }
        Place(PointPrefab, pos);
        Last = pos;
    }
}
