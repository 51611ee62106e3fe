/*
 * Shows the bracket and top players of the current season's tournament. Its four rounds are
 * Matches[0] to Matches[3], and each match is shown by a blue and a red WorldsSlot. While filling
 * them, OpenInternal packs the last played match and the red wins into two shader floats on Line's
 * material. Content is built only on the first open, and LB and RB both switch between the
 * standings and personal tabs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

namespace Ver2 {
    public class WorldsList : PopupWindow {
        public TeamLogoConfig LogoConfig;
        public InputHandler Input;
        public List<WorldsSlot> R16;
        public List<WorldsSlot> R8;
        public List<WorldsSlot> R4;
        public List<WorldsSlot> Final;
        public Image Line;
        public I18nLabel Desc;
        public GameObject RankTab;
        public GameObject PersonalTab;
        public Button RankTabButton;
        public Button PersonalTabButton;
        public Transform KillContainer;
        public Transform AssistContainer;
        public GameObject PersonalSlotPrefab;
        public RankList.TabType NowTab;
        private bool IsInit;

        private void Start() {
            // Both bumpers call the same toggle, as there are only two tabs here.
            Input.BindButton(ButtonType.LB, 0, ToggleTab);
            Input.BindButton(ButtonType.RB, 0, ToggleTab);
        }

        /// <summary>
        /// Only Rank and Personal swap; any other value is left as it is before the views update.
        /// </summary>
        private void ToggleTab() {
            switch (NowTab) { 
                case RankList.TabType.Rank:
                    NowTab = RankList.TabType.Personal;
                    break;
                case RankList.TabType.Personal:
                    NowTab = RankList.TabType.Rank;
                    break;
            }
            UpdateActiveState();
        }

        public void SetRank() {
            NowTab = RankList.TabType.Rank;
            UpdateActiveState();
        }
        public void SetPersonal() {
            NowTab = RankList.TabType.Personal;
            UpdateActiveState();
        }
        private void UpdateActiveState() {
            RankTab.SetActive(NowTab == RankList.TabType.Rank);
            RankTabButton.interactable = NowTab != RankList.TabType.Rank;
            PersonalTab.SetActive(NowTab == RankList.TabType.Personal);
            PersonalTabButton.interactable = NowTab != RankList.TabType.Personal;
        }

        protected override void OpenInternal() {
            if (IsInit) {
                return;
            }
            IsInit = true;
            var nowSeason = Store.Global.Get<TodayData>(0).Time.Season;
            var tournament = Store.Global.QuerySingle<Competition>(t => t is Tournament && t.Season == nowSeason) as Tournament;
            // Matches are numbered 1 to 8, 9 to 12, 13 to 14 and 15 by round. progress ends as the
            // number of the last played match in loop order, and winner holds one bit per match at
            // match number minus one, set when red scored more.
            int progress = 0;
            int winner = 0;
            for (int i = 0; i < tournament.Matches[0].Count; i++) {
                // Match i fills slots 2i and 2i+1, so each slot list needs twice as many entries
                // as its round has matches.
                R16[i * 2].Init(tournament.Matches[0][i], TeamType.Blue, false);
                R16[i * 2 + 1].Init(tournament.Matches[0][i], TeamType.Red, false);
                if (tournament.Matches[0][i].IsPlaying) {
                    progress = i + 1;
                    // Example: if the first match is played and won by red and the second is
                    // played and won by blue, progress is 2 and winner is 1.
                    if(tournament.Matches[0][i].RedScore > tournament.Matches[0][i].BlueScore) {
                        winner += (1 << i);
                    }
                }
            }
            for (int i = 0; i < tournament.Matches[1].Count; i++) {
                R8[i * 2].Init(tournament.Matches[1][i], TeamType.Blue, false);
                R8[i * 2 + 1].Init(tournament.Matches[1][i], TeamType.Red, false);
                if (tournament.Matches[1][i].IsPlaying) {
                    // Second-round matches are numbered from 9, so their bits start at 8.
                    progress = i + 9;
                    if (tournament.Matches[1][i].RedScore > tournament.Matches[1][i].BlueScore) {
                        winner += (1 << (i + 8));
                    }
                }
            }
            for (int i = 0; i < tournament.Matches[2].Count; i++) {
                R4[i * 2].Init(tournament.Matches[2][i], TeamType.Blue, false);
                R4[i * 2 + 1].Init(tournament.Matches[2][i], TeamType.Red, false);
                if (tournament.Matches[2][i].IsPlaying) {
                    progress = i + 13;
                    if (tournament.Matches[2][i].RedScore > tournament.Matches[2][i].BlueScore) {
                        winner += (1 << (i + 12));
                    }
                }
            }
            // The final is the single match 15, using bit 14.
            Final[0].Init(tournament.Matches[3][0], TeamType.Blue, false);
            Final[1].Init(tournament.Matches[3][0], TeamType.Red, false);
            if (tournament.Matches[3][0].IsPlaying) {
                progress = 15;
                if (tournament.Matches[3][0].RedScore > tournament.Matches[3][0].BlueScore) {
                    // As for the earlier rounds, the bit is set by a red win.
                    winner += (1 << 14);
                }
            }
            Desc.SetBuildParam(new Dictionary<string, string>() {
                { "season", tournament.Season.ToString() }
            });

            // Copying keeps the floats on this Line only. Winner values up to bit 14 stay exact in
            // a float.
            var newLineMat = Instantiate(Line.material);
            newLineMat.SetFloat("_Progress", progress);
            newLineMat.SetFloat("_Winner", winner);
            Line.material = newLineMat;

            var kills = tournament.GetKillRankList(false);
            kills.Reverse();
            var assists = tournament.GetAssistRankList(false);
            assists.Reverse();
            // The standings tab is selected on the first open.
            NowTab = RankList.TabType.Rank;
            // Top five by kills and by assists, highest first after the Reverse calls.
            for (int i = 0; i < 5; i++) {
                var rank = Instantiate(PersonalSlotPrefab).GetComponent<PersonalRankSlot>();
                rank.Init(kills[i].Athlete, i + 1, "kill", kills[i].Kill);
                rank.transform.SetParent(KillContainer, false);
            }
            for (int i = 0; i < 5; i++) {
                var rank = Instantiate(PersonalSlotPrefab).GetComponent<PersonalRankSlot>();
                rank.Init(assists[i].Athlete, i + 1, "assist", assists[i].Assist);
                rank.transform.SetParent(AssistContainer, false);
            }

            UpdateActiveState();
        }
    }
}
