/*
 * Lists the matches on a schedule day that concern the player: tournament matches, matches of the
 * current-season league that holds the player's team, and event matches. Init fills the header and
 * the shared Contents label from the first match found. It then instantiates one Prefab per match
 * under View and keeps each in Matches, which SetFocus and FadeFocus walk to pass focus changes on
 * to every ScheduleMatchInfo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Syvovan;

namespace Ver2
{
    public class MatchContents : ScheduleContents
    {
        public Text Competition;
        public RectTransform View;
        public GameObject Prefab;

        readonly List<GameObject> Matches = new();

        public override void Init(SeasonTime time) {
            var now = Store.Global.Get<TodayData>(0).Time;
            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
            // The league is picked by the season of today's date, not by the season of the viewed
            // time.
            var league = Store.Global.QuerySingle<Competition>(t => t is League && now.Season == t.Season && t.Teams.Contains(team));
            var match = Store.Global.Query<MatchSchedule>(s => s.Date.Season == time.Season && s.Date.Day == time.Day
                && (s.Competition is Tournament || s.Competition == league || s.EventMatch != null));
            // With no match, the header, the label and the list are all left untouched.
            if (match.Count == 0)
                return;

            if (match[0].Competition != null) {
                Competition.text = $"{time.Season} {I18n.Info.Table.Get(match[0].Competition.Info.Name)}";
            } else {
                Competition.text = match[0].MatchInfo;
            }
            Contents.text = "schedule.contents.other_match";
            Contents.SetBuildParam(new()
            {
                { "match", match[0].MatchInfo }
            });

            foreach(var m in match){
                var obj = Instantiate(Prefab);
                obj.GetComponent<ScheduleMatchInfo>().Init(m);
                obj.GetComponent<RectTransform>().SetParent(View, false);
                Matches.Add(obj);
            }
        }

        public override void SetFocus(bool focus) {
            foreach(var obj in Matches){
                obj.GetComponent<ScheduleMatchInfo>().SetFocus(focus);
            }
        }

        /// <summary>
        /// All fades start at once and the wait happens only once, so the whole fade takes time
        /// seconds rather than time per match.
        /// </summary>
        public override IEnumerator FadeFocus(bool focus, float time) {
            foreach(var obj in Matches){
                StartCoroutine(obj.GetComponent<ScheduleMatchInfo>().FadeFocus(focus, time));
            }
            yield return new WaitForSeconds(time);
            
        }
    }
}
