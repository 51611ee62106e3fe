// Stands in for UnityEngine.Canvas: the root a UI is drawn in; src only reaches its RectTransform.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
