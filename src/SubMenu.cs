using Syvovan.UI;
using UnityEngine;

/// <summary>
/// A drop-down of the home screen's top menu (tagged "SubMenu"). Only one is open at a time; it
/// opens on top of the Main group without a FocusStack entry, and Pop closes it and hands pad focus
/// back to what had it before.
/// </summary>
public class SubMenu : MonoBehaviour
{
    GameObject PrevFocus;

    public void Push()
    {
        foreach (var other in GameObject.FindGameObjectsWithTag("SubMenu"))
        {
            if (other != gameObject)
                other.GetComponent<SubMenu>().Pop();
        }
        if (gameObject.activeSelf)
            return;
        PrevFocus = InputHandler.Focused;
        gameObject.SetActive(true);
        var element = GetComponent<UIElement>();
        if (element)
            element.TriggerFocus();
    }

    public void Pop()
    {
        if (!gameObject.activeSelf)
            return;
        gameObject.SetActive(false);
        if (InputHandler.IsPad && PrevFocus)
            InputHandler.Focused = PrevFocus;
    }
}
