// Stand-in for UnityEngine.AudioListener (Unity engine), written from the calls in src/: the master volume.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
