// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine), written from the calls in src/: a named handle.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
