/*
 * Popup for the playoff bracket of the league that team 0 takes part in. LB closes it and opens
 * the RankList popup, and each open sets the header's competition name and redraws the PlayoffView
 * on the same object without animation.
 */
using UnityEngine;
using Syvovan.UI;
using System.Collections.Generic;

namespace Ver2 {
    public class PlayoffList : PopupWindow {
        public InputHandler Input;
        public I18nLabel Header;
        public RankList Rank;
        private void Start() {
            Input.BindButton(ButtonType.LB, 0, OnLB);
        }

        public void OnLB() {
            Close();
            Rank.Open();
        }

        protected override void OpenInternal() {
            var league = Store.Global.Get<TeamInfo>(0).Participating as League;
            Header.SetBuildParam(new Dictionary<string, string>() {
                { "competition", league.Info.Name }
            });
            GetComponent<PlayoffView>().Init();
        }
    }
}
