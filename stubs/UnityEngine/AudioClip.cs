// Stand-in for UnityEngine.AudioClip (Unity engine), written from the calls in src/: a named, silent clip.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
