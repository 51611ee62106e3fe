/*
 * Keeps a vertical list of prefab instances inside the ScrollRect content and scrolls to the
 * selected one. AddObject stacks each new item below the running height LastY and links
 * ListAutoPosition.Up to the item above. Reorder relinks that chain after List changes. Update
 * recomputes the content height and, when the selection moves to another item, passes that item's
 * top and bottom to AdjustY.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class ListView : ConsoleScroll {
    public List<GameObject> List = new List<GameObject>();

    float LastY = 0;

    GameObject LastSelected;

    public bool NoHeightUpdate;

    public delegate bool AdjustChecker(GameObject obj);

    /// <summary>
    /// When set, Update picks the last item that Checker accepts instead of the EventSystem
    /// selection.
    /// </summary>
    public AdjustChecker Checker;

    public void Clear() {
        foreach (var obj in List) {
            Destroy(obj);
        }
        List.Clear();
        SetY(0);
        LastY = 0;
    }

    public void Reorder() {
        for(var i = 0; i < List.Count; i++) {
            var auto = List[i].GetComponent<ListAutoPosition>();
            if (auto) {
                // The first item is pinned at the origin and has no item above it.
                if (i == 0) {
                    auto.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    auto.Up = null;
                } else {
                    auto.Up = List[i - 1].GetComponent<RectTransform>();
                }
            }
        }
    }

    public GameObject AddObject(GameObject slotPrefab) {
        var listInfo = Instantiate(slotPrefab);
        var parent = GetComponent<ScrollRect>().content;
        var part = listInfo.GetComponent<RectTransform>();
        part.SetParent(parent, false);
        part.localScale = new Vector3(1f, 1f, 1f);
        part.anchoredPosition = new Vector2(0, -LastY);
        var auto = listInfo.GetComponent<ListAutoPosition>();
        if (auto && List.Count > 0) {
            auto.Up = List[List.Count - 1].GetComponent<RectTransform>();
        }
        List.Add(listInfo);
        // The next item starts at this height. An item 40 high added at 0 makes LastY 40 and the
        // content 40 tall.
        LastY += listInfo.GetComponent<RectTransform>().rect.height;
        parent.sizeDelta = new Vector2(parent.sizeDelta.x, LastY);
        return listInfo;
    }

    void Update() {
        if (NoHeightUpdate) return;
        int height = 0;
        var parent = GetComponent<ScrollRect>().content;
        GameObject selected = null;
        foreach (var item in List) {
            var rect = item.GetComponent<RectTransform>();
            // This is the item's bottom edge: at anchored y -120 with height 40 it is 160. The
            // content height is the largest such value, truncated to int.
            var calc = -rect.anchoredPosition.y + rect.rect.height;
            height = (int)Mathf.Max(height, calc);
            if (Checker != null || EventSystem.current.currentSelectedGameObject == item) {
                if (Checker == null || Checker(item)) {
                    selected = item;
                }
            }
        }
        LastY = height;
        parent.sizeDelta = new Vector2(parent.sizeDelta.x, LastY);
        if (selected != LastSelected && selected != null) {
            var rect = selected.GetComponent<RectTransform>();
            var calc = -rect.anchoredPosition.y + rect.rect.height;
            AdjustY(-rect.anchoredPosition.y, calc);
            LastSelected = selected;
        }
    }
}
