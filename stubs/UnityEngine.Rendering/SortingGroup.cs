// Stand-in for UnityEngine.Rendering.SortingGroup (Unity engine), written from the calls in src/: its draw order.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}
