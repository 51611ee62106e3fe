/*
 * Sponsor news. It lists the offered sponsors as slots and lets the player pick exactly the
 * facility's sponsor limit. A detail panel shows whichever sponsor slot has input focus. The count
 * label and Confirm follow each toggle, and Update keeps a warning visible while fewer than the
 * limit are picked. Confirming copies the picks into today's sponsors, sends their indices to the
 * server and re-inits as complete, which hides the list, count, details and warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2 {
    public class SponserNewsContents : NewsContents {
        public Config Config;
        public SponserConfig SponserConfig;

        public I18nLabel Desc;
        public GameObject Confirm;
        public I18nLabel Result;

        public I18nLabel Count;
        public Transform View;
        public GameObject SponserSlot;
        public GameObject ListPanel;

        public GameObject ContentsPanel;

        private SponserNews Info;

        /// <summary>
        /// Public so each slot can check membership every frame for its marker.
        /// </summary>
        public List<TFM.Sponser> Selected = new List<TFM.Sponser>();
        private List<GameObject> Slots = new List<GameObject>();

        /// <summary>
        /// The focused slot object whose details are shown; Update compares against it so the panel
        /// redraws only when focus moves.
        /// </summary>
        private GameObject selected;

        public Image Logo;
        public I18nLabel Name;
        public Text Condition;

        public Text Pre;

        public Text Income;

        public I18nLabel Item;

        public List<Text> Materials;

        public GameObject Warn;
        protected override void InitInternal(News news) {
            // Slots from an earlier init are destroyed and the picks cleared, so a re-init after
            // confirm starts fresh.
            foreach (var g in Slots) {
                Destroy(g);
            }

            Slots.Clear();
            Selected.Clear();

            Info = news as SponserNews;
            Desc.text = Info.ContentsKey;

            if (Info.IsComplete) {
                OffButtons();
                Result.gameObject.SetActive(true);
                Count.gameObject.SetActive(false);
                ListPanel.gameObject.SetActive(false);
                ContentsPanel.gameObject.SetActive(false);

                Warn.gameObject.SetActive(false);
            }

            else {
                Result.gameObject.SetActive(false);

                Confirm.GetComponent<Button>().interactable = false;

                // Selected was just cleared, so this reads 0 of the limit.
                Count.SetBuildParam(new Dictionary<string, string>() {
                    { "now", Selected.Count.ToString() },
                    { "total", Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.SponserLimit.ToString() }
                });

                foreach (var s in Info.Sponsers) {
                    GameObject slot = Instantiate(SponserSlot);
                    slot.GetComponent<SponserNewsSlot>().Init(this, s);
                    slot.transform.SetParent(View, false);
                    Slots.Add(slot);
                }
                Warn.SetActive(!Info.IsComplete && Selected.Count < Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.SponserLimit);
                // Details start on the first offered sponsor; an empty Sponsers list would throw
                // here.
                UpdateInfo(Info.Sponsers[0]);
            }

        }

        public void Toggle(TFM.Sponser sponser) {

            var max = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.SponserLimit;

            // Deselecting is always allowed, and picks beyond the limit are ignored.
            if (Selected.Contains(sponser)) {

                Selected.Remove(sponser);
            }

            else if (Selected.Count < max) {
                

                Selected.Add(sponser);
            }

            Count.SetBuildParam(new Dictionary<string, string>() {
                    { "now", Selected.Count.ToString() },
                    { "total",  max.ToString()}
                });

            // Confirm is enabled only at exactly the limit: with a limit of 3, two picks leave it
            // off.
            Confirm.GetComponent<Button>().interactable = Selected.Count == max;
        }

        private void OffButtons() {
            Count.gameObject.SetActive(false);
            Confirm.SetActive(false);
            Result.gameObject.SetActive(false);
        }

        public override void ConfirmNews() {
            TodayData todayData = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);

            if (Selected.Count != todayData.Facility.SponserLimit) {
                return;
            }

            // Copied because the re-init below clears Selected.
            todayData.Sponsers = new List<TFM.Sponser>(Selected);

            // Each pick becomes its index in the offered list, in pick order; e.g. picking the
            // third sponsor and then the first sends [2, 0].
            NetworkHandler.Instance.SendToServer(new SponserConfirmPacket() {
                NewsID = todayData.NewsAll.FindIndex(news => news == Info),
                Selected = Selected.Select(s => Info.Sponsers.FindIndex(sponser => sponser == s)).ToList()
            });

            Info.IsComplete = true;

            Init(Info, InDetail);

            if (InDetail) {
                Syvovan.UI.FocusStack.Pop(false);
            }

            TriggerFocus();
        }

        private void Update() {
            // Runs before the completion check, so the warning is also turned off once the news is
            // complete.
            Warn.SetActive(!Info.IsComplete && Selected.Count < Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.SponserLimit);

            if (Info.IsComplete) {
                return;
            }

            if (InputHandler.Focused == null) {
                return;
            }
            
            // Reacts only when focus moves to a different object that carries a SponserNewsSlot.
            if(InputHandler.Focused == selected || !InputHandler.Focused.GetComponent<SponserNewsSlot>()) {
                return;
            }

            selected = InputHandler.Focused;
            UpdateInfo(selected.GetComponent<SponserNewsSlot>().GetInfo());
        }

        private void UpdateInfo(TFM.Sponser sponser) {
            Logo.sprite = SponserConfig.GetLogo(sponser.Key);
            Name.text = sponser.Name;
            Condition.text = sponser.BuildCondition();

            // The previous-season line shows only when prior-season stats exist.
            Pre.gameObject.SetActive(Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).PreSeasonStat != null);
            if (Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).PreSeasonStat != null) {
                Pre.text = sponser.Condition.PreState(NetworkHandler.PlayerIndex);
            }

            // Labels are filled by index, so the sponsor's Materials needs at least as many
            // entries as there are labels.
            for (int i = 0; i < Materials.Count; ++i) {
                Materials[i].text = string.Format("x{0}", sponser.Materials[i]);
            }

            Income.text = sponser.Income.ToString();

            Item.gameObject.SetActive(sponser.Item != null);

            if (sponser.Item != null) {
                // The item key is looked up by the item's type and then its ID in Config.Items.
                Item.SetBuildParam(new Dictionary<string, string>() {
                    { "item", Config.Items[sponser.Item.Type][sponser.Item.ID].Key }
                });
            }
        }


    }
}
