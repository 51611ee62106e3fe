// Stand-in for UnityEngine.Cursor (Unity engine), written from the calls in src/.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible = true;
    }
}
