/*
 * A named sound effect that plays its clips once in order, then replays an inclusive index range
 * LoopCount times.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;


[Serializable]
public class SfxInfo
{
    public string Name;
    public List<DelayClip> Plays;
    public int LoopCount;
    public int LoopS; // 반복재생 할 클립구간 시작
    public int LoopE; // 끝

    /// <summary>
    /// Runs as a coroutine, and a missing source ends it at once. With LoopCount 2, LoopS 1 and
    /// LoopE 2, clips play in the order 0,1,2,1,2,1,2, each after its own delay.
    /// </summary>
    public System.Collections.IEnumerator Play(AudioSource source)
    {
        if (!source) yield break;
        foreach (var clip in Plays)
        {
            if (clip.Delay != 0.0f)
                yield return new WaitForSeconds(clip.Delay);
            source.PlayOneShot(clip.Clip, clip.Volume);
        }
        for (int j = 0; j < LoopCount; j++)
        {
            for (int i = LoopS; i <= LoopE; i++)
            {
                if (Plays[i].Delay != 0f)
                    yield return new WaitForSeconds(Plays[i].Delay);
                source.PlayOneShot(Plays[i].Clip, Plays[i].Volume);
            }
        }
    }
}

[Serializable]
public class DelayClip
{
    public float Delay;
    public AudioClip Clip;
    public float Volume = 1.0f;
}
