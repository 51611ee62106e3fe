/*
 * Groups the RadioItem objects beneath it by Value. FocusItem shows the marker on items matching
 * the value, hides it on the rest and raises OnChangeFocus. SelectItem and NowSelected link values
 * to the EventSystem selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[System.Serializable]
public class RadioFocusEvent : UnityEvent<int> {}

public class RadioGroup : MonoBehaviour {
    public RadioFocusEvent OnChangeFocus;

    public void ResetAll() {
        foreach (var item in GetComponentsInChildren<RadioItem>()) {
            item.Unfocus();
        }
    }

    public int NowSelected {
        get {
            foreach (var item in GetComponentsInChildren<RadioItem>()) {
                if (EventSystem.current.currentSelectedGameObject == item.gameObject) return item.Value;
            }
            // -1 means that no item in the group holds the EventSystem selection.
            return -1;
        }
    }

    public void SelectItem(int value) {
        foreach (var item in GetComponentsInChildren<RadioItem>()) {
            if (item.Value == value) {
                EventSystem.current.SetSelectedGameObject(item.gameObject);
            }
        }
    }

    public void FocusItem(int value) {
        foreach (var item in GetComponentsInChildren<RadioItem>()) {
            if (item.Value == value) {
                item.Focus();
            } else {
                item.Unfocus();
            }
        }
        // Raised with the value even if no item matched it.
        OnChangeFocus.Invoke(value);
    }
}
