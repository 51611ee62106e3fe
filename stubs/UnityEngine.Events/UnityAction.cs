// Stand-in for UnityEngine.Events.UnityAction delegates (Unity engine), written from the calls in src/.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);
}
