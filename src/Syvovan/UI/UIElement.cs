/*
 * Tracks a visual state for a UI object and pushes it down to every descendant UIElement unless
 * NoCascade is set. Without a layout, the state only switches the Image between the Normal and
 * Hover colours; otherwise the layout node rebuilds its properties for the state. When its canvas
 * group gains focus, a later LateUpdate while a gamepad is in use moves input focus to the first
 * active UIFirstFocus found depth-first.
 */
using Banpick;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Syvovan.UI
{
    public class UIElement : MonoBehaviour
    {
        public bool NoCascade;
        public bool WithLayout = true;
        public UIState State = UIState.Normal;
        public LayoutNode Layout;
        public Color Normal;
        public Color Hover;
        bool FocusTrigger = false;
        public void SetState(UIState state)
        {
            if (State == state)
                return;
            State = state;
            UpdateState();
        }

        /// <summary>
        /// A node's own marker wins over its children, and inactive subtrees are skipped. A marker
        /// on a Selectable that is not interactable is passed over for its children.
        /// </summary>
        UIFirstFocus FindFirstFocus(Transform t)
        {
            if (!t.gameObject.activeInHierarchy)
                return null;
            var ff = t.GetComponent<UIFirstFocus>();
            var s = t.GetComponent<Selectable>();
            if (ff)
            {
                if (!s || s.IsInteractable())
                    return ff;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                var c = FindFirstFocus(t.GetChild(i));
                if (c)
                    return c;
            }
            return null;
        }

        void OnCanvasGroupFocused()
        {
            TriggerFocus();
        }

        public void TriggerFocus()
        {
            FocusTrigger = true;
        }

        void LateUpdate()
        {
            if (!FocusTrigger)
                return;
            // The flag stays set while no pad is in use, so focus is applied in the first late
            // update after a pad becomes active.
            if (!InputHandler.IsPad)
                return;
            FocusTrigger = false;
            var ff = FindFirstFocus(transform);
            if (ff == null)
                return;
            InputHandler.Focused = ff.gameObject;
        }

        void UpdateState()
        {
            if (!WithLayout || Layout == null)
            {
                var img = GetComponent<Image>();
                if (img)
                {
                    if(State == UIState.Hover)
                        img.color = Hover;
                    else
                        img.color = Normal;
                }
            }
            else
                Layout.BuildProperty(gameObject, State);
            if (NoCascade)
                return;
            // Includes inactive children at all depths, so each descendant is set directly. A
            // child whose state changed also runs UpdateState inside SetState and again on the
            // next line, and a cascading child repeats this for its own descendants.
            var cs = GetComponentsInChildren<UIElement>(true);
            foreach(var child in cs)
            {
                if (child == this)
                    continue;
                child.SetState(State);
                child.UpdateState();
            }
        }
    }
}
