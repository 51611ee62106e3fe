/*
 * Lets UI events push a canvas group onto the focus stack, passed directly or taken from a
 * GameObject.
 */
using UnityEngine;
using Syvovan.UI;

public class GroupPusher : MonoBehaviour
{
    public void Push(CanvasGroup group)
    {
        FocusStack.Push(group, true);
    }

    public void PushObject(GameObject obj)
    {
        FocusStack.Push(obj.GetComponent<CanvasGroup>(), true);
    }
}
