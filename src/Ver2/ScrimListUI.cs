/*
 * Scrim history window. It shows how many simulations remain out of the facility limit. It lists a
 * button for a new scrim, followed, when any exist, by a header and up to 30 of the player's
 * recorded scrims in reversed store order. OpenInternal builds the list from scratch, while
 * Rerender, called after a result window closes, refreshes the counter and rows in place. Row
 * clicks come back through SelectDetail to open the result window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Syvovan.UI;
using System.Linq;
using System;

namespace Ver2
{
    public class ScrimListUI : PopupWindow
    {
        public GameObject SlotPrefab;
        public GameObject HeaderPrefab;
        public GameObject NewSlotPrefab;

        public UIList View;
        public ScrimUI SelectUI;
        public ScrimResultUI ResultUI;
        public I18nLabel State;

        protected override void OpenInternal()
        {
            gameObject.SetActive(true);
            // The list treats an entry as current when its first child Button is the object the
            // event system has selected.
            View.Checker = (GameObject obj) =>
            {
                return obj.transform.GetComponentInChildren<Button>() && obj.transform.GetComponentInChildren<Button>().gameObject == EventSystem.current.currentSelectedGameObject;
            };

            TodayData today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            State.SetBuildParam(new Dictionary<string, string>
            {
                { "now", today.RemainSimulation.ToString() },
                { "total", today.Facility.SimulationLimit.ToString() },
            });

            List<ScrimStat> stat = Store.Global.Query<ScrimStat>(s => s.TeamID == NetworkHandler.PlayerIndex);
            stat.Reverse();
            // At most 30 rows: with 45 records the first 30 after the reversal are shown, and with
            // 12 all of them are.
            var log = stat.Take(Mathf.Min(30, stat.Count)).ToList();

            View.Clear();
            // The new-scrim entry is always added first, even when there is no history.
            View.Add(NewSlotPrefab, (GameObject obj, int data) =>
            {
                obj.GetComponent<ScrimNewSlot>().Init(SelectUI);
            }, 0);
            if (log.Count > 0)
                View.AddDown(HeaderPrefab, (GameObject obj, int data) =>
                {
                    
                }, 0);
            View.AddDownRange(SlotPrefab, (GameObject obj, ScrimStat data) =>
            {
                var slot = obj.GetComponent<ScrimListSlot>();
                slot.Init(this, data);
            }, log);
        }

        public void Rerender()
        {
            TodayData today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            List<ScrimStat> stat = Store.Global.Query<ScrimStat>(s => s.TeamID == NetworkHandler.PlayerIndex);
            stat.Reverse();
            var log = stat.Take(Mathf.Min(30, stat.Count)).ToList();

            State.SetBuildParam(new Dictionary<string, string>
            {
                { "now", today.RemainSimulation.ToString() },
                { "total", today.Facility.SimulationLimit.ToString() },
            });
            // A count of 1 means only the new-scrim entry exists, so the header is added the first
            // time a record appears after opening with none.
            if (View.Data.Count == 1 && log.Count > 0)
                View.AddDown(HeaderPrefab, (GameObject obj, int data) =>
                {

                }, 0);
            View.UpdateDownData<ScrimStat>(SlotPrefab, new UIList.Render<ScrimStat>((GameObject obj, ScrimStat data) =>
            {
                var slot = obj.GetComponent<ScrimListSlot>();
                slot.Init(this, data);
            }), log, 2);
        }

        public void SelectDetail(ScrimStat stat)
        {
            ResultUI.Open(stat);
        }
    }
}
