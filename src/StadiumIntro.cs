/*
 * Plays the pre-match stadium sequence in two phases, each pairing an animation coroutine with a
 * watcher that waits on the shared EndRoutine flag. Run fills the team banners and match info,
 * then starts the fade-in and chat spawns; the flag is set when they finish or when any key is
 * pressed, after which the tutorial hook runs and Handler.InitSelect follows. AfterSelect clears
 * the flag and plays the athlete cards and walk-ins, then Handler.InitBanpick follows on
 * completion or a key press.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

public class StadiumIntro : MonoBehaviour
{
    public CameraSetter Setter;

    public MatchHandler Handler;

    public Image Fade;

    public GameObject ChatPrefab;

    public Image BlueSmallLogo;
    public Text BlueSmallName;
    public Image RedSmallLogo;
    public Text RedSmallName;

    public Image BlueBigLogo;
    public Text BlueBigName;
    public I18nLabel BlueState;
    public Image RedBigLogo;
    public Text RedBigName;
    public I18nLabel RedState;
    public I18nLabel Competition;
    public Text Match;
    public Text BO;

    public GameObject AthletePrefab;

    public Transform Stadium;
    public Transform BlueStart;
    public List<Transform> BlueMove;
    public Transform RedStart;
    public List<Transform> RedMove;

    public List<StadiumCard> BlueCards;
    public List<StadiumCard> RedCards;
    
    public TutorialHandler Tutorial;

    [NonSerialized]
    private MatchSchedule Schedule;

    private bool EndRoutine;

    private IEnumerator Routine;

    private int MoveCount = 0;

    public void Run(MatchSchedule schedule)
    {
        Setter.Set();

        Schedule = schedule;

        InitTeam(schedule.BlueTeam, BlueSmallLogo, BlueSmallName);
        InitTeam(schedule.RedTeam, RedSmallLogo, RedSmallName);
        InitTeam(schedule.BlueTeam, BlueBigLogo, BlueBigName, BlueState);
        InitTeam(schedule.RedTeam, RedBigLogo, RedBigName, RedState);
        if (schedule.Competition != null)
        {
            Competition.text = schedule.Competition.Info.Name;
        }
        else
        {
            Competition.text = "";
        }
        Match.text = schedule.MatchInfo;
        // A series needing NeedWin wins has at most 2 * NeedWin - 1 games: NeedWin 3 gives BO5,
        // and NeedWin 1 gives BO1.
        BO.text = string.Format("BO{0}", schedule.NeedWin * 2 - 1);

        Routine = IntroRoutine();
        StartCoroutine(Routine);
        StartCoroutine(AfterIntro());
    }

    private void InitTeam(TeamInfo team, Image logo, Text name, I18nLabel state = null)
    {
        logo.sprite = team.Logo;
        name.text = team.Name;
        if (state)
        {
            // Only the big banners pass a state label, and it is hidden for tournaments and for
            // teams not taking part in anything.
            if (team.Participating is Tournament || team.Participating == null)
            {
                state.gameObject.SetActive(false);
            }
            else
            {
                var result = team.Participating.GetMatchResult(team);
                // The set difference format always carries a sign: 3 becomes "+3", -2 becomes
                // "-2", and 0 becomes "+0".
                state.SetBuildParam(new Dictionary<string, string>
                {
                    {"rank", string.Format("{0}", team.Participating.GetRank(team))},
                    {"win", string.Format("{0}", result.Win)},
                    {"lose", string.Format("{0}", result.Lose)},
                    {"set_diff", string.Format("{0:+#;-#;+0}", result.WinSet - result.LoseSet)},
                });
            }
        }
    }

    private IEnumerator AfterIntro()
    {
        while (!EndRoutine)
        {
            if (InputHandler.AnyKey)
            {
                EndRoutine = true;
            }

            yield return null;
        }

        // When skipped by a key press, the intro stops where it is; chats already spawned remain.
        StopCoroutine(Routine);

        // Forces the fade fully transparent, because a skip can interrupt the fade partway.
        Fade.color = new Color(Fade.color.r, Fade.color.g, Fade.color.b, 0f);

        Tutorial.AfterIntro(() =>
        {
            Handler.InitSelect();
        });
    }

    private IEnumerator IntroRoutine()
    {
        yield return new WaitForSeconds(0.5f);
        
        yield return UIAnimations.Ease(1f, 0f, EasingFunction.Ease.Linear, 0.8f, (float alpha) =>
        {
            Fade.color = new Color(Fade.color.r, Fade.color.g, Fade.color.b, alpha);
        });

        yield return new WaitForSeconds(0.5f);

        // The integer Random.Range excludes its upper bound, so this spawns 15 to 24 chats, 0.3
        // seconds apart.
        var chats = UnityEngine.Random.Range(15, 25);
        for (int i = 0; i < chats; i++)
        {
            var new_chat = Instantiate(ChatPrefab);
            new_chat.transform.SetParent(transform, false);
            new_chat.GetComponent<StadiumChat>().Init(new List<TeamInfo>(){Schedule.BlueTeam, Schedule.RedTeam}, "stadium.chat");
            yield return new WaitForSeconds(0.3f);
        }

        yield return new WaitForSeconds(2.5f);

        EndRoutine = true;
    }

    public void AfterSelect()
    {
        // The flag must be cleared first, since the intro phase left it set and AfterDone would
        // otherwise finish at once.
        EndRoutine = false;
        Routine = AfterSelectRoutine();
        StartCoroutine(Routine);
        StartCoroutine(AfterDone());
    }

    private IEnumerator AfterDone()
    {
        while (!EndRoutine)
        {
            if (InputHandler.AnyKey)
            {
                EndRoutine = true;
            }

            yield return null;
        }
        
        Handler.InitBanpick();
    }

    private IEnumerator AfterSelectRoutine()
    {
        var blue_athletes = Schedule.BlueTeam.Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).ToList();
        var red_athletes = Schedule.RedTeam.Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).ToList();

        StartCoroutine(RunMove(BlueStart, blue_athletes, BlueMove, BlueCards));
        StartCoroutine(RunMove(RedStart, red_athletes, RedMove, RedCards));

        // StartCoroutine runs each RunMove up to its first yield immediately, so MoveCount is
        // already 2 when this loop first checks it.
        while (MoveCount > 0)
        {
            yield return null;
        }

        yield return new WaitForSeconds(2f);
        
        EndRoutine = true;
    }

    /// <summary>
    /// Needs athlete, goal and card each to hold at least Schedule.PlayerCount entries. It reveals
    /// cards 0.3 seconds apart, waits 0.5 seconds, then spawns athletes at start, each given its
    /// goal position.
    /// </summary>
    private IEnumerator RunMove(Transform start, List<Athlete> athlete, List<Transform> goal, List<StadiumCard> card)
    {
        MoveCount++;
        for (int i = 0; i < Schedule.PlayerCount; i++)
        {
            card[i].Run(athlete[i], true);
            yield return new WaitForSeconds(0.3f);
        }

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < Schedule.PlayerCount; i++)
        {
            var new_athlete = Instantiate(AthletePrefab);
            new_athlete.transform.SetParent(Stadium, false);
            new_athlete.transform.localPosition = start.localPosition;
            new_athlete.GetComponent<StadiumAthlete>().Init(athlete[i], goal[i].localPosition);
            yield return new WaitForSeconds(0.3f);
        }
        MoveCount--;
    }
}
