/*
 * Practice-match news. Until completed, it lists the offered teams as selectable slots and enables
 * Confirm only while one is chosen. Confirming makes the chosen team the blue team of the first
 * season's day-2 match, marks the news complete and re-inits into the result view. The slot
 * objects are created, tracked and destroyed here on each init.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2 {

    public class PracticeNewsContents : NewsContents {

        public Config Config;
        public I18nLabel Desc;
        public GameObject Confirm;
        public I18nLabel Result;

        public Transform View;
        public GameObject TeamSlot;
        public GameObject ListPanel;

        /// <summary>
        /// Marked NonSerialized so Unity does not save it; it is set at runtime only.
        /// </summary>
        [System.NonSerialized]
        private TeamInfo Selected;

        [System.NonSerialized]
        private PracticeNews Info;

        private readonly List<GameObject> Slots = new List<GameObject>();

        protected override void InitInternal(News news) {

            // Slots from an earlier init are destroyed first, so re-initializing after confirm
            // does not stack duplicates.
            foreach(var g in Slots) {
                Destroy(g);
            }

            Slots.Clear();
            Selected = null;

            Info = news as PracticeNews;
            Desc.text = Info.ContentsKey;

            // Completed news hides the team list and shows the result with the chosen team's name.
            if (Info.IsComplete) {
                OffButtons();
                Result.gameObject.SetActive(true);
                ListPanel.gameObject.SetActive(false);

                Result.SetBuildParam(new Dictionary<string, string>() {
                    { "team", Info.Selected.Name }
                });
            }

            else {
                Result.gameObject.SetActive(false);

                // Starts disabled because the selection was just cleared.
                Confirm.GetComponent<Button>().interactable = false;

                foreach(var t in Info.Teams) {
                    GameObject s = Instantiate(TeamSlot);
                    s.GetComponent<PracticeNewsSlot>().Init(this, t);
                    s.transform.SetParent(View, false);
                    Slots.Add(s);
                }
            }
        }

        public TeamInfo GetSelected() {
            return Selected;
        }

        /// <summary>
        /// Clicking the chosen team again clears the choice, and any other team replaces it, so at
        /// most one team is selected.
        /// </summary>
        public void Toggle(TeamInfo team) {
            if (Selected == team) {
                Selected = null;
            }

            else {
                Selected = team;
            }

            // Confirm is usable exactly while a team is chosen.
            Confirm.GetComponent<Button>().interactable = Selected != null;
        }

        private void OffButtons() {
            Confirm.SetActive(false);
            Result.gameObject.SetActive(false);
        }

        public override void ConfirmNews() {
            if (Selected == null) {
                return;
            }

            // Finds the schedule entry dated day 2 of the first season and sets its blue team to
            // the chosen one.
            Store.Global.QuerySingle<MatchSchedule>(s => { return s.Date.Day == 2 && s.Date.Season == TodayData.FirstSeason; }).BlueTeam = Selected;
            Info.Selected = Selected;
            Info.IsComplete = true;

            // Re-init with the same detail flag rebuilds the view in the completed state.
            Init(Info, InDetail);

            if (InDetail) {
                // In the detail view, the focus entry is popped with false, whereas Close uses
                // Pop(true).
                Syvovan.UI.FocusStack.Pop(false);
            }

            TriggerFocus();
        }

    }

}
