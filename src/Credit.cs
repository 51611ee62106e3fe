/*
 * Builds a scrolling credits roll from localized keys and closes it once the roll passes the top.
 * Start creates the section headers and entries under View. OnEnable resets the roll's position,
 * and Update moves it upward at Speed units per second until Close pops the focus stack.
 */
using System.Collections.Generic;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;

public class Credit : MonoBehaviour {
    public GameObject HeaderPrefab;
    public GameObject ContentsPrefab;

    public RectTransform View;

    public float Speed;

    void Start() {
        Create(HeaderPrefab, "credit[0].header");
        int size = I18n.Info.Table.GetSize("credit[0].contents");
        var contents = new List<GameObject>();
        for (int i = 0; i < size; i++) {
            contents.Add(Create(ContentsPrefab, $"credit[0].contents[{i}]"));
        }
        // Rebuilds the layout now so that preferredWidth is current before the widths are
        // compared.
        LayoutRebuilder.ForceRebuildLayoutImmediate(View);
        var maxLabel = ListExt.Max(contents, obj => obj.GetComponent<I18nLabel>().preferredWidth);
        foreach (var content in contents) {
            content.GetComponent<I18nLabel>().alignment = TextAnchor.MiddleRight;
            var rect = content.GetComponent<RectTransform>();
            // Section 0 entries share the widest label's width plus 5 and right alignment, so they
            // line up in one column. Later sections keep their own sizes.
            rect.sizeDelta = new Vector2(maxLabel + 5, rect.sizeDelta.y);
        }
        Create(HeaderPrefab, "credit[1].header");
        size = I18n.Info.Table.GetSize("credit[1].contents");
        for (int i = 0; i < size; i++) {
            Create(ContentsPrefab, $"credit[1].contents[{i}]");
        }
        Create(HeaderPrefab, "credit[2].header");
    }

    public void Open() {
        FocusStack.Push(GetComponent<CanvasGroup>(), true);
    }

    public void Close() {
        FocusStack.Pop(true);
        if (!InputHandler.Focused) FocusStack.Top.GetComponent<UIElement>().TriggerFocus();
    }

    void OnEnable() {
        View.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -20);
    }

    void Update() {
        var rect = View.GetComponent<RectTransform>();
        rect.Translate(0, Speed * Time.deltaTime, 0);
        // Closes once the roll has moved 400 units past its own height, for example above 1600 for
        // a height of 1200.
        if (rect.anchoredPosition.y > rect.sizeDelta.y + 400) Close();
    }

    GameObject Create(GameObject prefab, string key) {
        var obj = Instantiate(prefab);
        obj.transform.SetParent(View, false);
        obj.GetComponent<I18nLabel>().text = key;
        return obj;
    }
}
