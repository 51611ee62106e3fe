/*
 * Fills one history row for a competition the player's team took part in: the logo, the season and
 * league name, the team's finishing state, the league match record, and the competition's top
 * killer and assister. Finished and running competitions differ: a running one shows a progress
 * label and hides both best-player panels. League and Tournament each have their own branch for
 * the finishing state. Only a League gets a match record.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class HistoryPerfSlot : MonoBehaviour
    {
        public Config Config;

        public Image CompetitionIcon;

        public I18nLabel CompetitionName;

        public I18nLabel State;

        public I18nLabel Stat;

        public GameObject BestKill;
        public GameObject BestKillNone;
        public MemberLook BestKillLook;
        public I18nLabel BestKillName;
        public I18nLabel BestKillValue;

        public GameObject BestAssist;
        public GameObject BestAssistNone;
        public MemberLook BestAssistLook;
        public I18nLabel BestAssistName;
        public I18nLabel BestAssistValue;

        public void Init(Competition c)
        {
            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
            Config.GetCompetitionConfigByLevel(c.Info.Level);

            // The logo index is the larger of Symbol and Level, so a Symbol below Level falls back
            // to the Level entry; e.g. Symbol 0 with Level 2 uses entry 2.
            CompetitionIcon.sprite = Config.CompetitionLogo.Symbol[Mathf.Max(c.Info.Symbol, c.Info.Level)];
            CompetitionName.SetBuildParam(new Dictionary<string, string>
            {
                { "year", $"{c.Season}" },
                { "league", c.Info.Name },
            });

            if (c.IsEnd)
            {
                if (c is League l)
                {
                    // The winner and the runner-up get their own labels, and every other league
                    // team gets the rank label; the rank parameter is set in all three cases.
                    if (l.Winner == team) State.text = "save.state_worlds5";
                    else if (l.Second == team) State.text = "save.state_worlds4";
                    else State.text = "member.rank";

                    State.SetBuildParam(new Dictionary<string, string>
                    {
                        { "rank", l.GetRank(team).ToString() },
                    });
                }
                else if (c is Tournament t)
                {
                    // Checked from the best finish down: winner, runner-up, then TeamOrder rounds
                    // 3, 2 and 1, else the lowest label; a team listed in several rounds takes the
                    // highest one checked.
                    if (t.Winner == team) State.text = "save.state_worlds5";
                    else if (t.Second == team) State.text = "save.state_worlds4";
                    else if (t.TeamOrder[3].Contains(team)) State.text = "save.state_worlds3";
                    else if (t.TeamOrder[2].Contains(team)) State.text = "save.state_worlds2";
                    else if (t.TeamOrder[1].Contains(team)) State.text = "save.state_worlds1";
                    else State.text = "save.state_worlds0";
                }
            }
            else
            {
                State.text = "history.progress";
            }

            if (c is League l2)
            {
                var result = l2.GetMatchResult(team);
                // Rank is one plus the number of results that compare greater than this team's, so
                // tied teams share a rank; e.g. two better results and one equal result give rank
                // 3.
                var rank = 1 + l2.MatchResults
                    .Where(r => r.CompareTo(result) > 0)
                    .Count();

                Stat.text = "history.match_result";
                // The set difference uses a sectioned format, so 5 shows as +5, -3 as -3 and 0 as
                // +0.
                Stat.SetBuildParam(new Dictionary<string, string>
                {
                    { "rank", $"{rank}" },
                    { "win", $"{result.Win}" },
                    { "lose", $"{result.Lose}" },
                    { "diff", $"{result.WinSet - result.LoseSet:+#;-#;+0}" },
                });
            }
            else
            {
                Stat.text = "history.null";
            }

            if (c.IsEnd)
            {
                // Last takes the final entry of each ranking list as the best player; an empty
                // list would throw here.
                var kill = c.GetKillRankList(true).Last();
                var assist = c.GetAssistRankList(true).Last();

                // A player is shown if on this team, or if teamless with a name not marked
                // unpublished; && binds tighter than ||, so the name check applies only to the
                // teamless case, and players of other teams get the none panel.
                if (kill.Athlete.Team == team || kill.Athlete.Team == null && !Store.Global.Get<TodayData>().IsUnpublishedName(kill.Athlete.Name))
                {
                    BestKill.SetActive(true);
                    BestKillNone.SetActive(false);
                    BestKillLook.Init(kill.Athlete);
                    BestKillName.text = kill.Athlete.Name;
                    BestKillValue.SetBuildParam(new Dictionary<string, string>
                    {
                        { "value", $"{kill.Kill}" },
                    });
                }
                else
                {
                    BestKillNone.SetActive(true);
                    BestKill.SetActive(false);
                }

                if (assist.Athlete.Team == team || assist.Athlete.Team == null && !Store.Global.Get<TodayData>().IsUnpublishedName(assist.Athlete.Name))
                {
                    BestAssist.SetActive(true);
                    BestAssistNone.SetActive(false);
                    BestAssistLook.Init(assist.Athlete);
                    BestAssistName.text = assist.Athlete.Name;
                    BestAssistValue.SetBuildParam(new Dictionary<string, string>
                    {
                        { "value", $"{assist.Assist}" },
                    });
                }
                else
                {
                    BestAssistNone.SetActive(true);
                    BestAssist.SetActive(false);
                }
            }
            else
            {
                BestKillNone.SetActive(true);
                BestAssistNone.SetActive(true);
                BestKill.SetActive(false);
                BestAssist.SetActive(false);
            }
        }
    }
}
