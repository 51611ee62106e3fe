/*
 * WorldsSlot fills one team side of a bracket match: the team logo and name, and the score once
 * the match is playing, with the winning score in the RankWin colour. With animation, a match
 * played today replays its games one by one from the stored GameStat records before showing the
 * final score. An unplayed match stays blank for a moment before its team appears. WorldsView
 * holds the slots for each round and a description label, and its Init looks up the current
 * season's tournament.
 */
using Syvovan;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

namespace Ver2
{
    public class WorldsSlot : MonoBehaviour
    {
        public UILayoutConfig LayoutConfig;
        public Image Icon;
        public Text Name;
        public Text Score;

        public void Init(MatchSchedule schedule, TeamType side, bool withAni = false) {
            if (withAni) {
                StartCoroutine(Run(schedule, side));
                return;
            }

            if (side == TeamType.Blue)
                Init(schedule.BlueTeam);
            else
                Init(schedule.RedTeam);

            // A match that is not yet playing hides its score. Only a strictly higher score gets
            // the RankWin colour, so a tie leaves both scores in their default colour.
            if (!schedule.IsPlaying) {
                Score.gameObject.SetActive(false);
                return;
            }
            Score.gameObject.SetActive(true);
            if (side == TeamType.Blue) {
                Score.text = schedule.BlueScore.ToString();
                if (schedule.BlueScore > schedule.RedScore)
                    Score.color = LayoutConfig.GetColor("RankWin");
            } else {
                Score.text = schedule.RedScore.ToString();
                if (schedule.RedScore > schedule.BlueScore)
                    Score.color = LayoutConfig.GetColor("RankWin");
            }
        }
        public void Init(TeamInfo team) {
            // A null team hides the whole slot, not just the icon.
            if (team == null) {
                gameObject.SetActive(false);
                return;
            }

            Icon.gameObject.SetActive(true);
            Icon.sprite = team.Logo;
            Name.text = team.Name;

            // Only team ID 0 is tinted; other names keep whatever colour the Text already has.
            if (team.ID == 0) {
                Name.color = LayoutConfig.GetColor("MainSelectedYellow");
            }
        }

        IEnumerator RunGame(List<GameStat> stat, TeamType side) {
            int blue = 0;
            int red = 0;
            foreach (var s in stat) {
                yield return new WaitForSeconds(0.3f);
                // Each game is credited to the schedule's blue team when the winning side holds
                // that team, since that team's side may differ from game to game. If it wins games
                // 1 and 3 of three, the blue slot shows 1, 1, 2 and the red slot shows 0, 1, 1.
                if ((s.WinTeam == TeamType.Blue && s.BlueTeam == s.Schedule.BlueTeam) || (s.WinTeam == TeamType.Red && s.RedTeam == s.Schedule.BlueTeam))
                    blue += 1;
                else
                    red += 1;
                if (side == TeamType.Blue)
                    Score.text = string.Format("{0}", blue);
                else
                    Score.text = string.Format("{0}", red);
            }
            yield return new WaitForSeconds(0.2f);
        }

        IEnumerator Run(MatchSchedule schedule, TeamType side) {
            if (schedule.IsPlaying) {
                // Only a match played on today's day animates; an earlier result is drawn at once.
                if (schedule.Date.Day != Store.Global.Get<TodayData>(0).Time.Day) {
                    Init(schedule, side);
                    yield break;
                }

                if (side == TeamType.Blue)
                    Init(schedule.BlueTeam);
                else
                    Init(schedule.RedTeam);
                Score.gameObject.SetActive(true);
                var stat = Store.Global.Query<GameStat>(s => s.Schedule == schedule);
                yield return RunGame(stat, side);
                // After the replay, the stored final score replaces the running count.
                if (side == TeamType.Blue) {
                    Score.text = schedule.BlueScore.ToString();
                    if (schedule.BlueScore > schedule.RedScore)
                        Score.color = LayoutConfig.GetColor("RankWin");
                } else {
                    Score.text = schedule.RedScore.ToString();
                    if (schedule.RedScore > schedule.BlueScore)
                        Score.color = LayoutConfig.GetColor("RankWin");
                }
            } else {
                Score.gameObject.SetActive(false);
                Icon.gameObject.SetActive(false);
                Name.text = "";
                // First-round teams are drawn, not advanced, so only later rounds wait for the
                // lines of today's results.
                if (schedule.Round != 0)
                    yield return new WaitForSeconds(1.8f);
                if (side == TeamType.Blue)
                    Init(schedule.BlueTeam);
                else
                    Init(schedule.RedTeam);
            }
        }
    }

    public class WorldsView : MonoBehaviour
    {
        public TeamLogoConfig LogoConfig;
        public List<WorldsSlot> R16;
        public List<WorldsSlot> R8;
        public List<WorldsSlot> R4;
        public WorldsSlot Final;
        public I18nLabel Desc;

        public void Init() {
            int season = Store.Global.Get<TodayData>(0).Time.Season;
            var comp = Store.Global.QuerySingle<Competition>(t => t is Tournament && t.Season == season);
        }
    }
}
