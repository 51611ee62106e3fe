/*
 * Base for one row of New Game Plus option buttons. Start gathers the Buttons under Container,
 * lets subclasses label them through OnInit and applies DefaultOption. A click marks only that
 * button's UIHover as Focused and reports the index to OnSelect, while Update writes the hovered
 * button's OnHover text into Panel.Desc.
 */
using Ver2;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Syvovan.UI;

public class NewGamePlusOptions : MonoBehaviour {
    public NewGamePlusPanel Panel;
    public Transform Container;

    public int DefaultOption;

    private Button[] Buttons;

    void Start() {
        Buttons = Container.GetComponentsInChildren<Button>();
        for (var i = 0; i < Buttons.Length; i++) {
            // Copies the loop counter so that each listener keeps its own index rather than the
            // final i.
            var idx = i;
            Buttons[i].onClick.AddListener(() => Select(idx));
            OnInit(i, Buttons[i].gameObject);
        }
        Select(DefaultOption);
    }

    void Select(int idx) {
        for (var i = 0; i < Buttons.Length; i++) {
            Buttons[i].GetComponent<UIHover>().Focused = (i == idx);
        }
        OnSelect(idx);
    }

    void Update() {
        for (var i = 0; i < Buttons.Length; i++) {
            if (Buttons[i].GetComponent<UIHover>().IsHover) Panel.Desc.text = OnHover(i);
        }
    }

    protected virtual string OnHover(int idx) { return ""; }

    protected virtual void OnInit(int idx, GameObject button) { }

    protected virtual void OnSelect(int idx) { }
}
