using UnityEngine;

/// <summary>
/// Plays the background music, one-shot sounds and one looping sound effect. It lives on one object
/// kept across scene loads, made on first use when the scene has none.
/// </summary>
public class AudioHandler : MonoBehaviour
{
    public AudioSource BGM;
    public AudioSource Sfx;
    public AudioSource SfxLoop;

    static AudioHandler instance;

    static AudioHandler Instance
    {
        get
        {
            if (!instance)
            {
                var go = new GameObject("AudioHandler");
                instance = go.AddComponent<AudioHandler>();
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        if (!BGM)
            BGM = gameObject.AddComponent<AudioSource>();
        if (!Sfx)
            Sfx = gameObject.AddComponent<AudioSource>();
        if (!SfxLoop)
            SfxLoop = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Loops clip; the same clip already playing goes on without restarting.
    /// </summary>
    public static void PlayBGM(AudioClip clip)
    {
        var source = Instance.BGM;
        if (source.clip == clip && source.isPlaying)
            return;
        source.clip = clip;
        source.loop = true;
        source.Play();
    }

    public static void PlayOneShot(AudioClip clip, float volumeScale = 1f)
    {
        Instance.Sfx.PlayOneShot(clip, volumeScale);
    }

    public static void PlayOneShot(SfxInfo info)
    {
        Instance.StartCoroutine(info.Play(Instance.Sfx));
    }

    public static void PlaySfxClip(AudioClip clip)
    {
        var source = Instance.SfxLoop;
        source.clip = clip;
        source.loop = true;
        source.Play();
    }

    public static void StopSfxClip()
    {
        Instance.SfxLoop.Stop();
    }
}
