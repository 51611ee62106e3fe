/*
 * Popup with three tabs for the league of the team at NetworkHandler.PlayerIndex: playoff bracket,
 * team standings, and the top five by kills and by assists. OpenInternal builds all contents once,
 * or on every open when UpdateAll is set, and picks the starting tab. LB and RB step through the
 * tabs, and UpdateActiveState shows only the current one. Tab stepping treats the playoff tab as
 * present only while PlayoffTabButton is active, which OpenInternal decides.
 */
using Syvovan.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.ComponentModel;
using System.Security.Policy;

namespace Ver2 {
    public class RankList : PopupWindow {
        public enum TabType {
            Playoff,
            Rank,
            Personal
        }
        public Config Config;
        public InputHandler Input;
        public Transform Container;
        public Transform KillContainer;
        public Transform AssistContainer;
        public GameObject RankSlotPrefab;
        public GameObject PersonalSlotPrefab;
        public I18nLabel Header;
        public PlayoffView Playoff;
        public GameObject RankTab;
        public GameObject PersonalTab;
        public GameObject PlayoffTab;
        public Button RankTabButton;
        public Button PersonalTabButton;
        public Button PlayoffTabButton;
        public Image LeagueIcon;
        public TabType NowTab;
        public bool UpdateAll;
        /// <summary>
        /// Set on the first build, so later opens skip rebuilding unless UpdateAll is true.
        /// </summary>
        private bool IsInit;

        private void Start() {
            Input.BindButton(ButtonType.LB, 0, OnLB);
            Input.BindButton(ButtonType.RB, 0, OnRB);
        }

        /// <summary>
        /// Steps left through Playoff, Rank, Personal with wrap-around. From Rank it lands on
        /// Personal when the playoff button is hidden.
        /// </summary>
        private void OnLB() {
            switch (NowTab) {
                case TabType.Playoff:
                    NowTab = TabType.Personal; break;
                case TabType.Rank:
                    if(PlayoffTabButton.gameObject.activeSelf) {
                        NowTab = TabType.Playoff;
                    } else {
                        NowTab = TabType.Personal;
                    }
                    break;
                case TabType.Personal:
                    NowTab = TabType.Rank; break;
            }
            UpdateActiveState();
        }

        /// <summary>
        /// Steps right in the same order, wrapping from Personal to Playoff, or to Rank when there
        /// is no playoff.
        /// </summary>
        private void OnRB() {
            switch (NowTab) {
                case TabType.Playoff:
                    NowTab = TabType.Rank; break;
                case TabType.Rank:
                    NowTab = TabType.Personal;
                    break;
                case TabType.Personal:
                    if (PlayoffTabButton.gameObject.activeSelf) {
                        NowTab = TabType.Playoff;
                    } else {
                        NowTab = TabType.Rank;
                    }
                    break;
            }
            UpdateActiveState();
        }

        public void SetPlayoff() {
            NowTab = TabType.Playoff;
            UpdateActiveState();
        }
        public void SetRank() {
            NowTab = TabType.Rank;
            UpdateActiveState();
        }
        public void SetPersonal() {
            NowTab = TabType.Personal;
            UpdateActiveState();
        }
        protected override void OpenInternal() {
            if (IsInit && !UpdateAll) {
                return;
            } else {
                IsInit = true;
            }
            var comp = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Participating.Info;
            Header.SetBuildParam(new Dictionary<string, string>() {
                { "year",  Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Time.Season.ToString() },
                { "competition", comp.Name }
            });
            // The index is the larger of Symbol and Level, so Symbol 0 with Level 2 uses entry 2.
            LeagueIcon.sprite = Config.CompetitionLogo.Symbol[Mathf.Max(comp.Symbol, comp.Level)];
            var league = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Participating as League;
            // The copy lets sorting leave the league's own list alone. Sort then Reverse puts the
            // best result first under MatchResult's comparison.
            var ranks = new List<MatchResult>(league.MatchResults);
            ranks.Sort();
            ranks.Reverse();
            var currentRank = 1;
            // Clearing first stops a rebuild under UpdateAll from adding rows beside the old ones.
            ObjectPool.ClearChild(Container);
            ObjectPool.ClearChild(KillContainer);
            ObjectPool.ClearChild(AssistContainer);

            for (int i = 0; i < ranks.Count; i++) {
                // Ranks are dense: the rank rises by one only when a result compares lower than
                // the one before. A tie for second gives 1, 2, 2, 3.
                if(i > 0 && ranks[i].CompareTo(ranks[i - 1]) < 0) {
                    currentRank++;
                }
                var teamInfo = league.Teams.Find(t => t.NameKey == ranks[i].Name);
                var rank = Instantiate(RankSlotPrefab).GetComponent<LeagueRankSlot>();
                rank.Init(currentRank, ranks[i], teamInfo);
                rank.transform.SetParent(Container, false);
            }
            // The lists are reversed so the highest counts come first, and only the first five are
            // shown.
            var kills = league.GetKillRankList(false);
            kills.Reverse();
            for(int i = 0; i < 5; i++) {
                var rank = Instantiate(PersonalSlotPrefab).GetComponent<PersonalRankSlot>();
                rank.Init(kills[i].Athlete, i + 1, "kill", kills[i].Kill);
                rank.transform.SetParent(KillContainer, false);
            }

            var assists = league.GetAssistRankList(false);
            assists.Reverse();
            for (int i = 0; i < 5; i++) {
                var rank = Instantiate(PersonalSlotPrefab).GetComponent<PersonalRankSlot>();
                rank.Init(assists[i].Athlete, i + 1, "assist", assists[i].Assist);
                rank.transform.SetParent(AssistContainer, false);
            }
            // A league with a playoff opens on that tab and builds the bracket without animation.
            // Otherwise the window opens on the standings.
            PlayoffTabButton.gameObject.SetActive(league.Playoff != null);
            if (league.Playoff != null) {
                NowTab = TabType.Playoff;
                Playoff.Init();
            } else {
                NowTab = TabType.Rank;
            }
            
            UpdateActiveState();
            return;

        }

        /// <summary>
        /// One tab object is active, and its button is made non-interactable while the other two
        /// stay clickable.
        /// </summary>
        private void UpdateActiveState() {
            RankTab.SetActive(NowTab == TabType.Rank);
            RankTabButton.interactable = NowTab != TabType.Rank;
            PlayoffTab.SetActive(NowTab == TabType.Playoff);
            PlayoffTabButton.interactable = NowTab != TabType.Playoff;
            PersonalTab.SetActive(NowTab == TabType.Personal);
            PersonalTabButton.interactable = NowTab != TabType.Personal;
        }
    }
}
