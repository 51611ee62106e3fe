/*
 * Popup that holds the GamePlusData the option rows fill in. Y or Process pops it and opens the
 * NewGamePanel.
 */
using System;
using Ver2;
using UnityEngine;
using UnityEngine.UI;
using Syvovan;
using Syvovan.UI;

public class NewGamePlusPanel : PopupWindow {
    public Text Desc;
    public NewGamePanel Panel;
    public InputHandler Input;

    [NonSerialized]
    public GamePlusData Data = new GamePlusData();

    void Start() {
        Input.BindButton(ButtonType.Y, 0, Process);
    }

    public void Process() {
        FocusStack.Pop(true);
        Panel.Open();
    }
}
