// Stands in for UnityEngine.CanvasGroup: the alpha and interactable flag of a UI subtree
// (Selectable.IsInteractable reads the flag).
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        float opacity = 1f;

        public float alpha
        {
            get { return opacity; }
            set { opacity = Mathf.Clamp01(value); }
        }

        public bool interactable = true;
    }
}
