// Stands in for UnityEngine.UI.Selectable: a UI control that can be made non-interactable.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public enum Transition
        {
            None,
            ColorTint
        }

        public bool interactable = true;

        public Transition transition = Transition.ColorTint;

        // The graphic the transition tints.
        public Image image;

        // Interactable only while its own flag and every enclosing CanvasGroup allow it.
        public bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            foreach (var group in GetComponentsInParent<CanvasGroup>())
            {
                if (!group.interactable)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
