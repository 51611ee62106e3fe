/*
 * Base for a schedule day's content panel. Init sets the Contents label key and its build
 * parameters for the viewed day, while SetFocus and FadeFocus do nothing here so that subclasses
 * can override them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Syvovan;

namespace Ver2
{
    public class ScheduleContents : MonoBehaviour
    {
        public I18nLabel Contents;

        public virtual void Init(SeasonTime time) {
            // Without a Contents label, nothing is shown.
            if (!Contents)
                return;

            if (time.Day == 48) {
                Contents.text = "schedule.contents.end";
                return;
            }

            // Day flags come from the TodayData at index 0. The checks run in order and the first
            // match wins: low three bits equal to 3, then low three bits equal to 2, then bit 256,
            // then bit 1. For example, 257 has low bits 1, so it shows recruit rather than skip.
            int flags = Store.Global.Get<TodayData>(0).Days[time.Day];
            if ((flags & 7) == 3) {
                Contents.text = "schedule.contents.awards";
                return;
            }

            if ((flags & 7) == 2) {
                int index = NetworkHandler.PlayerIndex;
                // Looks first for the player's own match, found by either side's team ID being
                // equal to PlayerIndex.
                var match = Store.Global.QuerySingle<MatchSchedule>(s => ((s.BlueTeam?.ID == index || s.RedTeam?.ID == index) && s.Date.Season == time.Season && s.Date.Day == time.Day));
                if (match == null) {
                    var other = Store.Global.QuerySingle<MatchSchedule>(s =>
                        s.Date.Season == time.Season && s.Date.Day == time.Day);
                    // When there is no match at all that day, the label keeps its earlier text.
                    if (other != null) {
                        Contents.text = "schedule.contents.other_match";
                        Contents.SetBuildParam(new() {
                            { "match", other.MatchInfo }
                        });
                    }
                }
                else
                {
                    // The blue or red text is chosen by which side holds the player, and a missing
                    // side shows the team.name.tbd text.
                    if (match.BlueTeam != null && match.BlueTeam.ID == index)
                    {
                        Contents.text = "schedule.contents.blue_match";
                        Contents.SetBuildParam(new() {
                            { "match", match.MatchInfo },
                            { "blue", match.BlueTeam == null ? I18n.Info.Table.Get("team.name.tbd") : match.BlueTeam.Name },
                            { "red", match.RedTeam == null ? I18n.Info.Table.Get("team.name.tbd") : match.RedTeam.Name }
                        });
                    } else {
                        Contents.text = "schedule.contents.red_match";
                        Contents.SetBuildParam(new() {
                            { "match", match.MatchInfo },
                            { "blue", match.BlueTeam == null ? I18n.Info.Table.Get("team.name.tbd") : match.BlueTeam.Name },
                            { "red", match.RedTeam == null ? I18n.Info.Table.Get("team.name.tbd") : match.RedTeam.Name }
                        });
                    }
                }
                return;
            }

            if ((flags & 256) != 0) {
                Contents.text = "schedule.contents.recruit";
                return;
            }

            if ((flags & 1) != 0) {
                Contents.text = "schedule.contents.skip";
                return;
            }

            // A day with none of these flags shows an empty label.
            Contents.text = "";
        }

        public virtual void SetFocus(bool focus) {
        }

        public virtual IEnumerator FadeFocus(bool focus, float time) {
            yield break;
        }
    }
}
