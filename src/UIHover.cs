/*
 * On enable and every LateUpdate, maps focus and hover onto the UIElement state. It checks
 * focused-and-hovered, then focused, disabled, hovered and normal, in that order.
 */
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Ver2;

public class UIHover : MonoBehaviour
{
    UIElement Element;
    public bool Focused = false;
    /// <summary>
    /// Hovered means InputHandler focus is on this object and its Selectable is interactable. The
    /// disabled test reads only the interactable field, so a Selectable blocked by a parent
    /// CanvasGroup shows Normal.
    /// </summary>
    public bool IsHover => InputHandler.Focused == gameObject && GetComponent<Selectable>() && GetComponent<Selectable>().IsInteractable();
    
    void UpdateState()
    {
        if (!Element) Element = GetComponent<UIElement>();
        var hover = IsHover;

        if (Focused && hover) // foc
        {
            Element.SetState(UIState.FocusedHover);
        }
        else if (Focused) // foc
        {
            Element.SetState(UIState.Focused);
        }
        else if (GetComponent<Selectable>() && !GetComponent<Selectable>().interactable) // disable 
        {
            Element.SetState(UIState.Disabled);
        }
        else if (hover) // hov
        {
            Element.SetState(UIState.Hover);
        }
        else // nor
        {
            Element.SetState(UIState.Normal);
        }
    }

    void OnEnable()
    {
        UpdateState();
    }

    void LateUpdate()
    {
        UpdateState();
    }
}
