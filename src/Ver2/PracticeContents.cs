/*
 * Shows the one match scheduled on a viewed day in a single ScheduleMatchInfo, hides it when the
 * schedule has no blue team, and forwards focus changes to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syvovan;
using Syvovan.UI;

namespace Ver2
{
    public class PracticeContents : ScheduleContents
    {
        public ScheduleMatchInfo Info;

        public override void Init(SeasonTime time) {
            var sched = Store.Global.QuerySingle<MatchSchedule>(s =>
                s.Date.Season == time.Season && s.Date.Day == time.Day);
            // Info.Init runs only when a blue team is set, so a hidden Info keeps whatever it
            // showed before.
            Info.gameObject.SetActive(sched.BlueTeam != null);
            if(sched.BlueTeam != null)
            Info.Init(sched);
        }

        public override void SetFocus(bool focus) {
            Info.SetFocus(focus);
        }

        public override IEnumerator FadeFocus(bool focus, float time) {
            yield return Info.FadeFocus(focus, time);
        }
    }
}
