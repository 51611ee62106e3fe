/*
 * Radio button with a Value. Clicking its Button asks the parent RadioGroup to focus that value,
 * which toggles the child object named Focused; that child is found on first use and cached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RadioItem : SelectIndicator {
    public int Value;

    GameObject focused;

    GameObject Focused {
        get {
            if (!focused) focused = transform.Find("Focused").gameObject;
            return focused;
        }
    }

    void Start() {
        var btn = GetComponent<Button>();
        if (btn) btn.onClick.AddListener(() => GetComponentInParent<RadioGroup>().FocusItem(Value));
    }

    public void Focus() {
        Focused.SetActive(true);
    }

    public void Unfocus() {
        Focused.SetActive(false);
    }
}
