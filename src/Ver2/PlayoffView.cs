/*
 * Lays out the playoff bracket of the league team 0 is in. Slots are filled from the end of the
 * list: leading slots are hidden, the next ones show scheduled matches, and the rest show single
 * teams. Footer labels then show where the league leads.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

namespace Ver2 {
    public class PlayoffView : MonoBehaviour {
        public Config Config;
        public List<PlayoffSlot> Slots;
        public List<I18nLabel> Dates;
        public I18nLabel Worlds;
        public I18nLabel  Up;
        public void Init(bool withAni = false) {
            
            var league = Store.Global.Get<TeamInfo>(0).Participating as League;
            var playoff = league.Playoff;
            // start counts the leading slots to hide. With 5 slots, 4 teams and 1 schedule, start
            // is 2: slots 0 and 1 are hidden, slot 2 shows the schedule, and slots 3 and 4 get
            // Teams[2] and Teams[3].
            var start = Slots.Count + 1 - league.Playoff.Teams.Count;
            for(int i = 0; i < start; i++) {
                // The grandparent object is hidden, so each slot must sit two levels below the
                // object that frames it.
                Slots[i].transform.parent.parent.gameObject.SetActive(false);
            }
            for (int i = start; i < start + playoff.Schedules.Count; i++){
                Slots[i].Init(playoff.Schedules[i - start], withAni);
            }
            for (int i = start + playoff.Schedules.Count; i < Slots.Count; i++) {
                Slots[i].Init(playoff.Teams[i - start + 1]);
            }
            
            
            // Dates are offset by start like the slots.
            for(int i = 0; i < Mathf.Min(Dates.Count - start, playoff.Schedules.Count); i++) {
                Dates[i + start].SetBuildParam(new Dictionary<string, string>() {
                    { "year", playoff.Schedules[i].Date.Season.ToString() },
                    { "month", playoff.Schedules[i].Date.MonthStr },
                    { "week", playoff.Schedules[i].Date.Week.ToString() }
                });
            }
            // Worlds shows only for level 4 outside a game. In game, Up is hidden too; otherwise
            // Up names the competition one level higher.
            Worlds.gameObject.SetActive(league.Info.Level == 4 && !NetworkHandler.Instance.State.IsInGame());
            if(!NetworkHandler.Instance.State.IsInGame()) {
                if(league.Info.Level == 4) {
                    Up.text = "ranking.worlds_go";
                } else {
                    var next = Config.GetCompetitionConfigByLevel(league.Info.Level + 1);
                    Up.text = "ranking.up";
                    Up.SetBuildParam(new Dictionary<string, string>() {
                        { "league", next.Name }
                    });
                }
            } else {
                Up.gameObject.SetActive(false);
            }
        }
        
    }
}
