/*
 * Computer in the waiting room that the player can use. While the local coach stands in its
 * trigger, IsOn shows the indicator and the key or pad prompt. Pressing A with no focus context
 * pushes the Computer canvas group onto the focus stack. B or ESC pops it only while it is on top.
 */
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class WaitingComputer : MonoBehaviour
{
    public bool IsOn;
    public InputHandler Input;
    public GameObject AniKey;
    public GameObject AniPad;
    public GameObject Indicator;
    public CanvasGroup Computer;

    public void Start()
    {
        // The predicate gates the A binding, so it fires only when in range and while
        // FocusStack.Context is false.
        Input.BindButton(ButtonType.A, h => IsOn && !FocusStack.Context, OpenComputer);
        Input.BindButton(ButtonType.B, h => FocusStack.Top == Computer, CloseComputer);
        Input.BindButton(ButtonType.ESC, h => FocusStack.Top == Computer, CloseComputer);
    }

    void OpenComputer()
    {
        FocusStack.Push(Computer);
    }

    void CloseComputer()
    {
        FocusStack.Pop();
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Only colliders with a WaitingCoach component change IsOn.
        if (!collision.gameObject.GetComponent<WaitingCoach>())
        {
            return;
        }
        IsOn = true;
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (!collision.gameObject.GetComponent<WaitingCoach>())
        {
            return;
        }
        IsOn = false;
    }

    public void Update()
    {
        Indicator.SetActive(IsOn);

        // Shows either the pad prompt or the key prompt, never both, depending on the current
        // input device.
        if (InputHandler.IsPad)
        {
            AniPad.SetActive(IsOn);
            AniKey.SetActive(false);
        }
        else
        {
            AniPad.SetActive(false);
            AniKey.SetActive(IsOn);
        }
    }
}
