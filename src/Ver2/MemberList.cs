/*
 * A popup listing the player's athletes in two sections, first team then academy, each under a
 * header row, with a roster count against the facility limit. OpenInternal rebuilds the whole
 * list. Rerender is called after a firing: it removes the row whose MemberSlot has the given ID
 * and refreshes the count, without rebuilding.
 */
using Syvovan.UI;
using System.Linq;
using UnityEngine;

namespace Ver2 {
    public class MemberList : PopupWindow { 
        public UIList Members;
        public GameObject MemberPrefab;
        public GameObject HeaderPrefab;
        public MemberDetail Detail;
        public I18nLabel Count;

        protected override void OpenInternal() {
            // The list is cleared on every open, so opening twice shows no duplicate rows.
            Members.Clear();

            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
            var firsts = team.Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).ToList();

            Members.AddDown(
                HeaderPrefab,
                delegate (GameObject obj, string data) {
                    obj.GetComponentInChildren<I18nLabel>().text = data;
                },
                "member.first"
            );
            foreach(var athlete in firsts) {
                Members.AddDown(
                    MemberPrefab,
                    delegate(GameObject obj, Athlete data) {
                        obj.GetComponent<MemberSlot>().Init(Detail, data);
                    },
                    athlete
                );
            }

            var academys = team.Athletes.Where(a => a.Belong == AthleteBelong.Academy).ToList();
            Members.AddDown(
                HeaderPrefab,
                delegate (GameObject obj, string data) {
                    obj.GetComponentInChildren<I18nLabel>().text = data;
                },
                "member.academy"
            );
            foreach (var athlete in academys) {
                Members.AddDown(
                    MemberPrefab,
                    delegate (GameObject obj, Athlete data) {
                        obj.GetComponent<MemberSlot>().Init(Detail, data);
                    },
                    athlete
                );
            }
            // The count uses the whole roster, both sections, against the facility's athlete
            // limit.
            Count.SetBuildParam(
                new() {
                    {"now", $"{team.Athletes.Count}"},
                    {"max", $"{Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.AthleteLimit}"}
                });
        }

        public void Rerender(int id) {
            // Header rows have no MemberSlot, so the match skips them.
            var child = Members.Data.FindIndex((o) => o.GetComponent<MemberSlot>() && o.GetComponent<MemberSlot>().ID == id);
            // If the row cannot be removed, focus falls back to the list window.
            if (!Members.Remove(child)) {
                GetComponent<UIElement>().TriggerFocus();
            }

            Count.SetBuildParam(
                new() {
                    {"now", $"{Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Athletes.Count}"},
                    {"max", $"{Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.AthleteLimit}"}
                });
        }
    }
}
