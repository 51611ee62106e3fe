/*
 * Popup that initialises each RecruitSlot with its list index and refreshes the player's gold
 * display every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syvovan;
using Syvovan.UI;

namespace Ver2
{
    public class RecruitPopup : PopupWindow
    {
        public List<RecruitSlot> Slots;
        public Text Gold;
        public GameObject Warn;

        protected override void OpenInternal() {
            var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            // Warn is shown while bit 256 of today's TodayType is clear, the same bit that
            // RecruitSlot.Recruit checks.
            Warn.SetActive((today.TodayType & 256) == 0);
            for(int i = 0; i < Slots.Count; ++i)
                Slots[i].Init(this, i);
        }

        void Update() {
            var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            Gold.text = today.Gold.ToString();
        }
    }
}
