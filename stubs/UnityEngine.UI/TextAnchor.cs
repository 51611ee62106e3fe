// Stands in for UnityEngine.TextAnchor: where text sits in its rect (the members src uses).
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        MiddleRight = 5
    }
}
