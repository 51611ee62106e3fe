/*
 * Shows a property popup for an athlete. With a mouse it appears while the pointer is over this
 * element, and with a gamepad while the element has focus. When BindX is set, holding X also shows
 * it in either mode. Init rebuilds one property slot per athlete property under PropHover, and
 * LateUpdate toggles the popup each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PropertyViewer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject Properties;
    public bool SetAsLast;

    public bool BindX;

    public GameObject PropSlot;
    public readonly List<GameObject> PropertySlots = new();
    public RectTransform PropHover;

    bool IsIn = false;
    protected bool PressX;

    public void Start()
    {
        if (!BindX)
            return;

        // The InputHandler is found by tag, and the X bindings act only while this object is
        // active in the hierarchy.
        var input = GameObject.FindGameObjectWithTag("InputHandler").GetComponent<InputHandler>();

        input.BindButton(ButtonType.X, h => gameObject.activeInHierarchy, OnPressX);
        input.BindRelease(ButtonType.X, h => gameObject.activeInHierarchy, OnReleaseX);
    }

    public void Init(Athlete info)
    {
        foreach (var prop in PropertySlots)
            Destroy(prop);

        PropertySlots.Clear();

        foreach (var property in info.Properties)
        {
            var slot = Instantiate(PropSlot);
            slot.GetComponent<Ver2.MemberPropertySlot>().Init(property);
            slot.transform.SetParent(PropHover, false);

            PropertySlots.Add(slot);
        }
    }

    private void OnEnable()
    {
        // Clearing PressX on enable keeps a release missed while disabled from leaving the popup
        // stuck open.
        PressX = false;
    }

    private void OnDisable()
    {
        Properties.SetActive(false);
    }

    private void OnPressX()
    {
        PressX = true;
    }

    private void OnReleaseX()
    {
        PressX = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        IsIn = true;

        GetComponent<Syvovan.UI.UIElement>().SetState(Syvovan.UI.UIState.Hover);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IsIn = false;

        GetComponent<Syvovan.UI.UIElement>().SetState(Syvovan.UI.UIState.Normal);
    }

    protected virtual void LateUpdate()
    {
        if (!InputHandler.IsPad)
        {
            if (PressX || IsIn)
                Properties.SetActive(true);
            else
                Properties.SetActive(false);
        }
        else
        {
            if (PressX || InputHandler.Focused == gameObject)
                Properties.SetActive(true);
            else
                Properties.SetActive(false);
        }

        if (Properties.activeSelf && SetAsLast)
            transform.SetAsLastSibling();
    }
}
