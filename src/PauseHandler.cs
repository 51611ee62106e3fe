/*
 * Opens and closes the pause menu through the focus stack from either the Menu or ESC button. It
 * freezes game time only outside networked play and restores it when leaving.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Syvovan.UI;

public class PauseHandler : MonoBehaviour
{
    public InputHandler Input;
    public GameObject PauseUI, Option;

    void Start()
    {
        Input.BindButton(ButtonType.Menu, 0, TogglePause);
        Input.BindButton(ButtonType.ESC, 0, TogglePause);
    }

    public void TogglePause()
    {
        if (PauseUI.activeSelf)
        {
            // With the options screen on top, the button closes only that screen and the game
            // stays paused. Any other overlay on top blocks the toggle.
            if(FocusStack.Top.gameObject == Option)
            {
                FocusStack.Pop();
                return;
            }
            else if(FocusStack.Top != PauseUI.GetComponent<CanvasGroup>())
                return;

            FocusStack.Pop(true);
            Time.timeScale = 1;
        }
        else
        {
            FocusStack.Push(PauseUI.GetComponent<CanvasGroup>(), true);

            // Online play keeps running at normal speed while the menu is open.
            if (!NetworkHandler.Instance.State.IsInGame())
                Time.timeScale = 0;
        }
    }

    public void Quit()
    {
        // Time.timeScale persists across scene loads, so it is reset before going to the title.
        Time.timeScale = 1;
        SceneManager.LoadScene("TitleScene");
    }
}
