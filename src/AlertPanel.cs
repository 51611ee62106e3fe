/*
 * Gives the close button selection when the panel's canvas group gains focus; closing pops the
 * focus stack.
 */
using Syvovan.UI;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class AlertPanel : MonoBehaviour
{
    public GameObject CloseButton;
    public void OnCanvasGroupFocused()
    {
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(CloseButton);
    }

    public void Close()
    {
        FocusStack.Pop();
    }
}
