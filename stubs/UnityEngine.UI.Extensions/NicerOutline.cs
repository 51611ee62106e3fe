// Stands in for UnityEngine.UI.Extensions.NicerOutline (the one class of that package src uses but
// does not hold): an outline of a UI graphic; holds its offset, nothing is drawn.
namespace UnityEngine.UI.Extensions
{
    public class NicerOutline : MonoBehaviour
    {
        public Vector2 effectDistance = new Vector2(1f, -1f);
    }
}
