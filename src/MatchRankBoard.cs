/*
 * Shows the end-of-day results board and moves play on when the player confirms. Init picks one of
 * three result views from the player's competition and binds button A to Next. Next starts
 * CheckNext once. CheckNext fades the screen out when not in a networked game, then does one of
 * three things: loads the ending scene once, waits for the day's other matches and loads the next
 * in-game day, or tells the server the league scene is done.
 */
using System.Collections;
using System.Collections.Generic;
using Ver2;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Syvovan.UI;

public class MatchRankBoard : MonoBehaviour
{
    public string InGameScene, EndingScene;
    public Image Fade;
    public MatchResultLeague League;
    public MatchResultPlayoff Playoff;
    public MatchResultWorlds Worlds;
    public InputHandler Input;
    bool Proc;

    /// <summary>
    /// A league whose playoff already has ranked results shows the playoff view, any other league
    /// shows the league table, and every non-league competition shows the worlds view.
    /// </summary>
    public void Init()
    {
        Input.BindButton(ButtonType.A, 0, Next);
        gameObject.SetActive(true);

        var player = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
        if (player.Participating is League league)
        {
            if (league.Playoff != null && league.Playoff.ResultRank.Count > 0)
            {
                Playoff.gameObject.SetActive(true);
                Playoff.Init();
            }
            else
            {
                League.gameObject.SetActive(true);
                League.Init();
            }
        }
        else
        {
            Worlds.gameObject.SetActive(true);
            Worlds.Init();
        }
    }

    public void Next()
    {
        // Proc is set here and never cleared in this class, so every later press is ignored.
        if (Proc)
            return;
        Proc = true;
        StartCoroutine(CheckNext());
    }

    IEnumerator CheckNext()
    {
        // Online sessions skip the fade; offline the overlay goes from transparent to opaque over
        // one second before any scene change.
        if (!NetworkHandler.Instance.State.IsInGame())
        {
            Fade.gameObject.SetActive(true);
            yield return UIAnimations.Ease(0, 1, EasingFunction.Ease.EaseOutExpo, 1, (a) =>
            {
                Fade.color = new Color(Fade.color.r, Fade.color.g, Fade.color.b, a);
            });
        }

        var ind = NetworkHandler.PlayerIndex;
        var today = Store.Global.Get<TodayData>(ind);
        var playerTeam = Store.Global.Get<TeamInfo>(ind);
        var schedule = Store.Global.QuerySingle<MatchSchedule>(s => (s.BlueTeam?.ID == ind || s.RedTeam?.ID == ind) && s.Date.Season == today.Time.Season && s.Date.Day == today.Time.Day);

        // The ending plays only once: it needs a round-3 tournament match whose Winner.ID is 0,
        // and SeeEnding is set before loading so later visits skip this branch.
        if (schedule.Competition is Tournament && schedule.Round == 3 && schedule.Winner.ID == 0 && !today.SeeEnding)
        {
            today.SeeEnding = true;
            SceneManager.LoadScene(EndingScene);
        }
        else if (!NetworkHandler.Instance.State.IsInGame())
        {
            // Waits a frame at a time while any match this season, on an earlier day or today when
            // Run is 1, not involving the player, still has IsPlaying false.
            while (Store.Global.Query<MatchSchedule>(m =>
            {
                if (m.Date.Season != today.Time.Season)
                    return false;
                if (!(m.Date.Day < today.Time.Day || (m.Date.Day == today.Time.Day && today.Time.Run == 1)))
                    return false;
                return !m.IsPlaying && m.BlueTeam != playerTeam && m.RedTeam != playerTeam;
            }).Count > 0)
                yield return null;

            TodayData.ToNext();
            SceneManager.LoadScene(InGameScene);
        }
        else
        {
            // In a networked game the scene change is left to the server, which is sent the Match
            // state.
            NetworkHandler.Instance.SendToServer(new EndLeagueScenePacket { State = MultiLeagueState.Match });
        }
    }
}
