// Stand-in for UnityEngine.AudioSource (Unity engine), written from the calls in src/.
// No sound device: keeps its volume and the clips asked to play, for anyone who wants to see them.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public float volume = 1f;
        public readonly List<AudioClip> played = new List<AudioClip>();
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            if (clip != null) played.Add(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) played.Add(clip);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
