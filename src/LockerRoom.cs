/*
 * Runs the locker room scene between match sets. The view plays an intro, one athlete gives one
 * randomly chosen piece of feedback, and then control passes to the match handler for selection
 * and later ban/pick. Init starts the intro coroutine and a watcher. The watcher waits until the
 * intro ends or any key is pressed, halts the intro, settles the view and plays the feedback
 * before calling InitSelect. AfterSelect repeats the same intro-or-skip pattern for the view's
 * post-selection routine and ends in InitBanpick. EndRoutine is the only handoff between each
 * routine and its watcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LockerRoom : MonoBehaviour
{
    public CameraSetter Setter;
    public MatchResultPanel ResultPanel;
    public MatchSelectPanel SelectPanel;

    public MatchHandler Handler;

    public LockerRoomView View;
    public LockerRoomChat Chat;

    /// <summary>
    /// Kept so SelectCheck can stop the intro coroutine when the player skips it.
    /// </summary>
    private IEnumerator Routine;
    /// <summary>
    /// Whichever finishes first sets this true: the running routine, or a key press seen by the
    /// matching watcher. It is reset to false before each new pair of coroutines starts.
    /// </summary>
    private bool EndRoutine;

    public void Init(MatchSchedule schedule, GameStat stat, int set, bool isWin)
    {
        Setter.Set();

        if (ResultPanel.gameObject.activeSelf)
        {
            ResultPanel.FadeOut();
        }

        // This must be cleared before both coroutines start, because a value left true by the
        // previous pair would let SelectCheck go straight to feedback.
        EndRoutine = false;
        Routine = LockerRoomRoutine(schedule, stat, set, isWin);
        StartCoroutine(Routine);

        StartCoroutine(SelectCheck(schedule, stat));
    }

    private IEnumerator LockerRoomRoutine(MatchSchedule schedule, GameStat stat, int set, bool isWin)
    {
        // The argument is true when team ID 0 plays on the blue side. Team ID 0 is the side whose
        // athletes Feedback draws and whose wins ConditionFeedback counts.
        View.Init(0 == schedule.BlueTeam.ID);
        yield return View.RunRoutine(schedule);
        EndRoutine = true;
    }

    private IEnumerator SelectCheck(MatchSchedule schedule, GameStat stat)
    {
        // The loop yields before reading input, so a key in the frame Init ran is never checked.
        while (!EndRoutine)
        {
            yield return null;
            if (InputHandler.AnyKey)
            {
                EndRoutine = true;
            }
        }

        // This halts the intro when a key press ended it early; if the intro finished on its own,
        // there is nothing left to stop.
        StopCoroutine(Routine);
        View.SetPos();
        yield return Feedback(schedule, stat);
        Handler.InitSelect();
    }

    private IEnumerator Feedback(MatchSchedule schedule, GameStat stat)
    {
        yield return new WaitForSeconds(0.6f);
        // The speaker is chosen at random from the first schedule.PlayerCount athletes of the team
        // in Store slot 0, and that athlete speaks in every feedback branch.
        var player = Store.Global.Get<TeamInfo>(0).Athletes.Take(schedule.PlayerCount).ToList().RandomSelect(default(UnityRandom))!;
        // Range(0, 100) yields 0 to 99, so the branches take rolls in order: 0–5 pick (6%), 6–10
        // ban (5%), 11–15 stat request (5%), 16–20 champion request (5%), and the rest condition
        // feedback.
        var r = UnityEngine.Random.Range(0, 100);
        if (r <= 5)
        {
            yield return PickFeedback(player);
        }
        else if (r <= 10)
        {
            yield return BanFeedback(player, stat);
        }
        else if (r <= 15)
        {
            yield return RequestStatFeedback(player);
        }
        else if (r <= 20 && player.GetRawExps().Count == 4)
        {
            // This branch is reached only when the athlete has exactly four entries, one per chat
            // button; otherwise rolls 16 to 20 fall through to ConditionFeedback.
            yield return RequestChampFeedback(player);
        }
        else
        {
            yield return ConditionFeedback(player, stat);
        }

        yield return new WaitForSeconds(0.2f);
    }

    private IEnumerator ConditionFeedback(Athlete player, GameStat stat)
    {
        // The losing set of lines is the default, and it switches to the winning set when the
        // winning side's team ID is 0.
        var categoryKey = "stadium.locker_room.comment.condition.lose";
        // Example: scores 20 and 16 differ by 4, so the match counts as close.
        var isClose = Mathf.Abs(stat.BlueScore - stat.RedScore) <= 5;
        if (stat.WinTeam == TeamType.Blue && stat.BlueTeamID == 0 || stat.WinTeam == TeamType.Red && stat.RedTeamID == 0)
        {
            categoryKey = "stadium.locker_room.comment.condition.win";
        }

        var key = categoryKey + ".any";
        // A close match uses the under5 lines only half the time; the other half still uses the
        // any lines.
        if (isClose && UnityEngine.Random.Range(0, 2) == 1)
        {
            key = categoryKey + ".under5";
        }

        // GetSize gives the number of variants under the key, and one is picked at random. The
        // resulting indexed key is also handed to Chat.Init as the prefix for its answer options.
        var texts = I18n.Info.Table.GetSize(key);
        var category = $"{key}[{UnityEngine.Random.Range(0, texts)}]";
        var answer = new I18nString(category + ".text", I18n.Info.Table);
        // The athlete's champion from this match's stats fills the champion placeholder in both
        // the remark and the coach's answers.
        var exp = stat.ChampStat.Find(s => s.AthleteID == player.ID)!.Stat.Champion;
        yield return View.MemberSay(player, answer.Build(new Dictionary<string, string> { { "champion", $"champion.{exp.ToEnLower()}" } }));
        yield return Chat.Init(category, player, exp);

        // Chat.Selected is the type number of the chosen answer, because button i shows type 3 -
        // i. With whole-number values and InterviewType 2, Selected 2 or 1 gives dist 0, and
        // Selected 3 or 0 gives dist 1.
        var dist = Mathf.Abs(player.InterviewType - Chat.Selected - 0.5f) - 0.5f;
        var prob = GetSuccessProb((int)dist);
        // The roll passes for any value from 0 through prob, so prob 90 passes 91 of 100 rolls and
        // prob 50 passes 51.
        if (UnityEngine.Random.Range(0, 100) <= prob)
        {
            yield return View.AddCondition(player, 25);
        }
        else
        {
            yield return View.AddCondition(player, 0);
        }
    }

    /// <summary>
    /// Maps the distance between interview type and chosen answer to a success chance in percent; a
    /// distance of 3 or more gives 0.
    /// </summary>
    private int GetSuccessProb(int dist)
    {
        switch (dist)
        {
            case 0:
                return 90;
            case 1:
                return 50;
            case 2:
                return 20;
            default:
                return 0;
        }
    }

    private IEnumerator RequestStatFeedback(Athlete player)
    {
        var text = I18n.Info.Table.Get("stadium.locker_room.comment.request_stat.text");
        yield return View.MemberSay(player, text);
        _ = player.GetRawExps();
        yield return Chat.Init(player, "", "stadium.locker_room.comment.request_stat.attack",
                               "stadium.locker_room.comment.request_stat.defence",
                               "stadium.locker_room.comment.request_stat.mental",
                               "stadium.locker_room.comment.request_stat.random",
                               selected => Chat.Buttons[selected].text);

        // Undoes the reversed Selected value to get the clicked button: 0 attack, 1 defence, 2
        // mental, 3 random.
        var type = 3 - Chat.Selected;
        if (3 == type)
        {
            // The random option draws one of the other three outcomes.
            type = UnityEngine.Random.Range(0, 3);
        }

        // On success, attack and defence queue a +5 stat bonus event on the handler and show the
        // matching icon, while mental only raises condition by 30. A failure shows an unchanged
        // condition.
        if (UnityEngine.Random.Range(0, 100) <= 70)
        {
            if (0 == type)
            {
                Handler.Events.Add(new GameStatBonusEvent { Target = player, Attack = 5 });
                yield return View.AddAttack(player);
            }
            else if (1 == type)
            {
                Handler.Events.Add(new GameStatBonusEvent { Target = player, Defence = 5 });
                yield return View.AddDefence(player);
            }
            else
            {
                yield return View.AddCondition(player, 30);
            }
        }
        else
        {
            yield return View.AddCondition(player, 0);
        }
    }

    private IEnumerator RequestChampFeedback(Athlete player)
    {
        var text = I18n.Info.Table.Get("stadium.locker_room.comment.request_champion.text");
        yield return View.MemberSay(player, text);

        // Button i shows entry i, and exps[3 - Selected] maps the reversed Selected back to that
        // same entry, so the pick bonus goes to the champion the coach chose.
        var exps = player.GetRawExps();
        yield return Chat.Init(player, "", $"champion.{exps[0].Name.ToEnLower()}",
                               $"champion.{exps[1].Name.ToEnLower()}", $"champion.{exps[2].Name.ToEnLower()}",
                               $"champion.{exps[3].Name.ToEnLower()}",
                               selected =>
                               {
                                   var answer = new I18nString("stadium.locker_room.comment.request_champion.answer",
                                                               I18n.Info.Table);
                                   return answer.Build(new Dictionary<string, string> { { "champion", $"champion.{exps[selected].Name.ToEnLower()}" } });
                               });

        var champ = exps[3 - Chat.Selected].Name;
        Handler.Events.Add(new GamePickBonusEvent { Target = player, Champ = champ });

        var response = new I18nString("stadium.locker_room.comment.request_champion.response", I18n.Info.Table);
        yield return View.MemberSay(player, response.Build(new Dictionary<string, string> { { "champion", $"champion.{champ.ToEnLower()}" } }), true);
    }

    private IEnumerator PickFeedback(Athlete player)
    {
        var text = new I18nString("stadium.locker_room.comment.pick", I18n.Info.Table);
        // Unlike the request branch, the champion here is drawn at random from all of the
        // athlete's entries, with no chat.
        var champ = player.GetRawExps().Select(e => e.Name).ToList().RandomSelect(default(UnityRandom))!;
        Handler.Events.Add(new GamePickBonusEvent { Target = player, Champ = champ });

        yield return View.MemberSay(player, text.Build(new Dictionary<string, string> { { "champion", $"champion.{champ.ToEnLower()}" } }), true);
    }

    private IEnumerator BanFeedback(Athlete player, GameStat stat)
    {
        var text = new I18nString("stadium.locker_room.comment.ban", I18n.Info.Table);
        // The champion is drawn from the opposing side's picks: the red picks when blue has team
        // ID 0, otherwise the blue ones.
        var champ = (0 == stat.BlueTeamID ? stat.RedPick : stat.BluePick).RandomSelect(default(UnityRandom))!;
        Handler.Events.Add(new GameBanEvent { Target = player, Champ = champ });

        yield return View.MemberSay(player, text.Build(new Dictionary<string, string> { { "champion", $"champion.{champ.ToEnLower()}" } }), true);
    }

    public void AfterChat()
    {
        StartCoroutine(AfterChatRoutine());
    }

    private IEnumerator AfterChatRoutine()
    {
        // Half a second passes before selection opens through the handler.
        yield return new WaitForSeconds(0.5f);
        Handler.InitSelect();
    }

    public void AfterSelect(int count)
    {
        EndRoutine = false;
        // Same pattern as Init: the view routine and a watcher share EndRoutine, and whichever
        // sets it first lets the watcher move on.
        StartCoroutine(AfterSelectRoutine(count));

        StartCoroutine(AfterSelectCheck());
    }

    private IEnumerator AfterSelectRoutine(int count)
    {
        yield return View.AfterSelectRoutine(count);
        EndRoutine = true;
    }

    private IEnumerator AfterSelectCheck()
    {
        // The first input check happens one frame later, so input in the frame AfterSelect is
        // called is not read.
        yield return null;
        while (false == EndRoutine)
        {
            if (InputHandler.AnyKey)
            {
                EndRoutine = true;
            }

            yield return null;
        }

        // This is reached as soon as either the view routine finishes or a key is pressed.
        Handler.InitBanpick();
    }
}
