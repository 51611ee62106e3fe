/*
 * Draws one playoff match between a blue and a red team, either at once or as a short animation.
 * Init(schedule, withAni) picks the path: the direct path uses the two-team Init and, for a match
 * that is playing or done, RenderAll; the animated path runs the Run coroutine, which counts game
 * wins up from the GameStat records before marking the winner. Both paths mark the winner the same
 * way: Focused background, RankWin score colour and a _Winner vector on a copy of Line's material.
 */
using Syvovan.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2 {
    public class PlayoffSlot : MonoBehaviour {
        public UILayoutConfig LayoutConfig;
        public Image BlueIcon;
        public Image RedIcon;
        public Text BlueName;
        public Text RedName;
        public Text BlueScore;
        public Text RedScore;
        public Image Line;
        public UIElement BlueBG;
        public UIElement RedBG;
        /// <summary>
        /// When IsPlaying is false there is no score yet, so both score labels are hidden and only
        /// the pairing shows.
        /// </summary>
        public void Init(MatchSchedule schedule, bool withAni) {
            if (withAni) {
                StartCoroutine(Run(schedule));
            } else {
                Init(schedule.BlueTeam, schedule.RedTeam);
                if (schedule.IsPlaying) {
                    RenderAll(schedule);
                } else {
                    BlueScore.gameObject.SetActive(false);
                    RedScore.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Blue wins only with a strictly higher score, so equal scores mark the red side. _Winner
        /// is (1,0,0,0) for blue and (0,1,0,0) for red, and the material is copied first so the
        /// change stays on this Line rather than on the material it shared.
        /// </summary>
        private void RenderAll(MatchSchedule schedule) {
            BlueScore.gameObject.SetActive(true);
            RedScore.gameObject.SetActive(true);
            BlueScore.text = schedule.BlueScore.ToString();
            RedScore.text = schedule.RedScore.ToString();
            if (schedule.BlueScore > schedule.RedScore) {
                if (Line) {
                    var newLineMat = UnityEngine.Object.Instantiate(Line.material);
                    newLineMat.SetVector("_Winner", new Vector4(1, 0, 0, 0));
                    Line.material = newLineMat;
                }
                BlueBG.SetState(UIState.Focused);
                BlueScore.color = LayoutConfig.GetColor("RankWin");
            } else {
                if (Line) {
                    var newLineMat = UnityEngine.Object.Instantiate(Line.material);
                    newLineMat.SetVector("_Winner", new Vector4(0, 1, 0, 0));
                    Line.material = newLineMat;
                }
                RedBG.SetState(UIState.Focused);
                RedScore.color = LayoutConfig.GetColor("RankWin");
            }
        }

        /// <summary>
        /// Replays game results 0.3 seconds apart, in query order. A game's sides can be swapped
        /// against the schedule, so a game counts for the schedule's blue team when that team is on
        /// the winning side: WinTeam Red with RedTeam equal to schedule.BlueTeam adds to blue.
        /// Every other game adds to red.
        /// </summary>
        private IEnumerator RunGame(List<GameStat> stat) {
            var blue = 0;
            var red = 0;
            foreach (var s in stat) {
                yield return new WaitForSeconds(0.3f);
                if (s.WinTeam == TeamType.Blue && s.BlueTeam == s.Schedule.BlueTeam ||
                    s.WinTeam == TeamType.Red && s.RedTeam == s.Schedule.BlueTeam) {
                    blue++;
                } else {
                    red++;
                }
                BlueScore.text = $"{blue}";
                RedScore.text = $"{red}";
            }
            yield return new WaitForSeconds(0.2f);
        }
        private IEnumerator Run(MatchSchedule schedule) {
            if (schedule.IsPlaying) {
                // Only the Day fields are compared. A match from a different day than today is
                // drawn finished at once, and only a match from today's day is animated.
                if (schedule.Date.Day != Store.Global.Get<TodayData>(0).Time.Day) {
                    Init(schedule.BlueTeam, schedule.RedTeam);
                    RenderAll(schedule);
                } else {
                    Init(schedule.BlueTeam, schedule.RedTeam);
                    BlueScore.gameObject.SetActive(true);
                    RedScore.gameObject.SetActive(true);
                    var stat = Store.Global.Query
                    <GameStat>(g => g.Schedule == schedule);
                    // Yielding the nested IEnumerator runs RunGame to its end first, so the
                    // tallies finish before the winner is marked.
                    yield return RunGame(stat);
                    if (schedule.BlueScore > schedule.RedScore) {
                        BlueBG.SetState(UIState.Focused);
                        BlueScore.color = LayoutConfig.GetColor("RankWin");

                        if (Line) {
                            yield return new WaitForSeconds(0.2f);
                            var newLineMat = UnityEngine.Object.Instantiate(Line.material);
                            newLineMat.SetVector("_Winner", new Vector4(1, 0, 0, 0));
                            Line.material = newLineMat;
                        }
                    } else {
                        RedBG.SetState(UIState.Focused);
                        RedScore.color = LayoutConfig.GetColor("RankWin");
                        if (Line) {
                            yield return new WaitForSeconds(0.2f);
                            var newLineMat = UnityEngine.Object.Instantiate(Line.material);
                            newLineMat.SetVector("_Winner", new Vector4(0, 1, 0, 0));
                            Line.material = newLineMat;
                        }
                    }
                }
            } else {
                // An unplayed match shows the blue team alone for 1.8 seconds, then both teams,
                // with scores hidden.
                BlueScore.gameObject.SetActive(false);
                RedScore.gameObject.SetActive(false);
                Init(schedule.BlueTeam);
                yield return new WaitForSeconds(1.8f);
                Init(schedule.BlueTeam, schedule.RedTeam);
            }
        }

        /// <summary>
        /// Shows one team, hiding the red side and both scores. A team with ID 0 gets its name in
        /// MainSelectedYellow. Unlike the two-team form, this one does not reactivate the blue icon
        /// and name.
        /// </summary>
        public void Init(TeamInfo blueTeam) {
            GetComponent<UILayout>().SetLayout();
            BlueIcon.sprite = blueTeam.Logo;
            BlueName.text = blueTeam.Name;
            RedIcon.gameObject.SetActive(false);
            RedName.gameObject.SetActive(false);
            BlueScore.gameObject.SetActive(false);
            RedScore.gameObject.SetActive(false);
            if (blueTeam.ID == 0) {
                BlueName.color = LayoutConfig.GetColor("MainSelectedYellow");
            }
        }

        public void Init(TeamInfo blueTeam, TeamInfo redTeam) {
            GetComponent<UILayout>().SetLayout();
            BlueIcon.gameObject.SetActive(true);
            BlueName.gameObject.SetActive(true);
            BlueIcon.sprite = blueTeam.Logo;
            BlueName.text = blueTeam.Name;
            if(blueTeam.ID == 0) {
                BlueName.color = LayoutConfig.GetColor("MainSelectedYellow");
            }
            // A null red team hides the red icon and name and returns before any red field is
            // read.
            if (redTeam == null) {
                RedIcon.gameObject.SetActive(false);
                RedName.gameObject.SetActive(false);
                return;
            }
            RedIcon.gameObject.SetActive(true);
            RedName.gameObject.SetActive(true);
            RedIcon.sprite = redTeam.Logo;
            RedName.text = redTeam.Name;
            if (redTeam.ID == 0) {
                RedName.color = LayoutConfig.GetColor("MainSelectedYellow");
            }
        }
    }
}
