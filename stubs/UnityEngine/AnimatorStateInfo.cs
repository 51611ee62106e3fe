// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine), written from the calls in src/: a state's clip length.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length;
    }
}
