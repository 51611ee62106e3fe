using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the day's matches that the player's team is not in, one a frame, once the day is
/// running (TodayData.Time.Run == 1: the home screen's progress bar, or the player's own match).
/// Matches of the player's competition are simulated with stats, the others drawn at random.
/// </summary>
public class ScheduleRunner : MonoBehaviour
{
    static ScheduleRunner instance;

    /// <summary>
    /// Creates the runner once; it lives across scene loads.
    /// </summary>
    public static void Ensure()
    {
        if (instance)
            return;
        var go = new GameObject("ScheduleRunner");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<ScheduleRunner>();
    }

    void Update()
    {
        if (Store.Global == null || NetworkHandler.Instance.State.IsInGame())
            return;
        var today = Store.Global.Get<TodayData>(0);
        if (today == null || today.Time.Run != 1)
            return;
        var next = Pending(today).FirstOrDefault();
        if (next != null)
            Play(next);
    }

    /// <summary>
    /// Unplayed matches up to today without the player's team; a bracket match waits until both
    /// sides are known.
    /// </summary>
    public static List<MatchSchedule> Pending(TodayData today)
    {
        return Store.Global.Query<MatchSchedule>(s => !s.IsPlaying && s.BlueTeam != null && s.RedTeam != null
            && s.BlueTeam.ID != 0 && s.RedTeam.ID != 0
            && s.Date.Season == today.Time.Season && s.Date.Day <= today.Time.Day);
    }

    public static void Play(MatchSchedule match)
    {
        if (match.Competition != null && match.Competition == Store.Global.Get<TeamInfo>(0).Participating)
            GameRunner.RunAutoSchedule(match, true, GamePlayType.Simulation);
        else
            GameRunner.RunAutoSchedule(match, false, GamePlayType.Random);
    }
}
