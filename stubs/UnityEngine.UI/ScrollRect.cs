// Stands in for UnityEngine.UI.ScrollRect: holds its content and vertical scroll position
// (0 = bottom, 1 = top). Nothing is scrolled on screen.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;

        float vertical = 1f;

        public float verticalNormalizedPosition
        {
            get { return vertical; }
            set { vertical = Mathf.Clamp01(value); }
        }
    }
}
