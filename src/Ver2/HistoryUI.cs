/*
 * Runs the team history popup, a tabbed window. On the first open it builds the performance list
 * of every competition the team took part in, the title and runner-up counts, the overall match
 * totals and a sortable per-champion stats table. LB and RB cycle through the tabs with
 * wrap-around. SetCategory picks or flips the sort, clears the table and rebuilds it through
 * InitData, which calls SortChamps before creating the rows. Later opens reuse what was built,
 * since Init runs only once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Ver2
{
    public class HistoryUI : PopupWindow, IStatSortPanel
    {
        public InputHandler Input;
        public Image BG;
        public List<GameObject> Tabs;
        public List<Sprite> TabBG;
        public List<Button> TabButtons;
        public Transform PerfContainer;
        public Transform StatContainer;
        public GameObject PerfPrefab;
        public I18nLabel Header;
        public I18nLabel LeagueWin;
        public I18nLabel LeagueSecond;
        public GameObject WorldsWinIcon;
        public I18nLabel WorldsWin;
        public GameObject WorldsSecondIcon;
        public I18nLabel WorldsSecond;
        public I18nLabel Total;
        public I18nLabel WinStreak;
        public I18nLabel LoseStreak;
        public I18nLabel MaxKill;
        public List<ChampStatPanelHeader> StatHeader;
        public GameObject StatPrefab;

        /// <summary>
        /// Index into Tabs, TabBG and TabButtons, which are all indexed together and so must line
        /// up one to one.
        /// </summary>
        int NowTab = 0;
        /// <summary>
        /// Set on the first open so the performance list and stats table are built only once.
        /// </summary>
        bool IsInit = false;

        void Start()
        {
            Input.BindButton(ButtonType.LB, 0, OnLB);
            Input.BindButton(ButtonType.RB, 0, OnRB);
        }

        /// <summary>
        /// Current sort column and direction; the defaults are pick count, descending.
        /// </summary>
        ChampStatPanel.SortCategory SortingCategory = ChampStatPanel.SortCategory.Pick;
        bool IsDesc = true;

        public void SetCategory(ChampStatPanel.SortCategory category)
        {
            // Choosing the current column again reverses the order, while a new column starts
            // descending.
            if (category == SortingCategory)
                IsDesc = !IsDesc;
            else
            {
                SortingCategory = category;
                IsDesc = true;
            }
            // Old rows are removed before InitData adds a fresh set, otherwise the rows would pile
            // up.
            ObjectPool.ClearChild(StatContainer);
            InitData();
        }

        public void SetTab(int tab)
        {
            // The previous tab is hidden and its button re-enabled; the new tab's button is
            // disabled to mark it as current.
            Tabs[NowTab].SetActive(false);
            TabButtons[NowTab].interactable = true;

            NowTab = tab;
            BG.sprite = TabBG[NowTab];
            Tabs[NowTab].SetActive(true);
            TabButtons[NowTab].interactable = false;
        }
        void OnLB()
        {
            // Adding Tabs.Count before subtracting keeps the result non-negative; e.g. from tab 0
            // with three tabs, LB goes to 2.
            SetTab((NowTab + Tabs.Count - 1) % Tabs.Count);
        }

        void OnRB()
        {
            SetTab((NowTab + 1) % Tabs.Count);
        }

        protected override void OpenInternal()
        {
            // Every open calls Init, but after the first call it returns at once, so later opens
            // show the data built the first time.
            Init();
        }

        void Init()
        {
            if (IsInit) return;
            Header.SetBuildParam(new Dictionary<string, string>
            {
                { "team", Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Name },
            });
            IsInit = true;
            SetTab(0);
            InitPerf();
            InitData();
        }

        void InitPerf()
        {
            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
            var competitions = Store.Global.Query<Competition>(c => c.Teams.Contains(team));
            competitions.Reverse();
            // Leagues and tournaments share these win and runner-up lists, and OfType splits them
            // into league counts and worlds counts.
            var lwins = competitions.Where(c => c.Winner == team).ToList();
            var lseconds = competitions.Where(c => c.Second == team).ToList();
            LeagueWin.SetBuildParam(new Dictionary<string, string>
            {
                { "value", $"{lwins.OfType<League>().Count()}" },
            });
            LeagueSecond.SetBuildParam(new Dictionary<string, string>
            {
                { "value", $"{lseconds.OfType<League>().Count()}" },
            });
            WorldsWin.SetBuildParam(new Dictionary<string, string>
            {
                { "value", $"{lwins.OfType<Tournament>().Count()}" },
            });
            WorldsSecond.SetBuildParam(new Dictionary<string, string>
            {
                { "value", $"{lseconds.OfType<Tournament>().Count()}" },
            });
            // Tournament titles and their icons are shown only when the network state is not in
            // game.
            WorldsWinIcon.SetActive(!NetworkHandler.Instance.State.IsInGame());
            WorldsSecondIcon.SetActive(!NetworkHandler.Instance.State.IsInGame());
            WorldsWin.gameObject.SetActive(!NetworkHandler.Instance.State.IsInGame());
            WorldsSecond.gameObject.SetActive(!NetworkHandler.Instance.State.IsInGame());

            // Rows follow the reversed list order, and each is parented with worldPositionStays
            // false so it keeps its local layout inside the container.
            foreach (var c in competitions)
            {
                var go = Instantiate(PerfPrefab);
                go.GetComponent<HistoryPerfSlot>().Init(c);
                go.transform.SetParent(PerfContainer, false);
            }
        }
        /// <summary>
        /// Each comparer sorts ascending, and IsDesc then reverses the whole list, so descending
        /// order is produced by reversing the ascending result.
        /// </summary>
        void SortChamps(List<string> champs)
        {
            var saved = Store.Global.Get<EventData>(NetworkHandler.PlayerIndex);
            switch (SortingCategory)
            {
                case ChampStatPanel.SortCategory.Name:
                    {
                        champs.Sort((string l, string r) =>
                        {
                            // Names are compared by their localized text, not by the champion id.
                            return I18n.Info.Table.Get("champion." + l.ToEnLower()).CompareTo(I18n.Info.Table.Get("champion." + r.ToEnLower()));
                        });
                        break;
                    }
                case ChampStatPanel.SortCategory.WinRate:
                    {
                        champs.Sort((string l, string r) =>
                        {
                            var lWin = saved.GetInt($"Ending/Champ/{l}/Win");
                            var lLose = saved.GetInt($"Ending/Champ/{l}/Lose");
                            var rWin = saved.GetInt($"Ending/Champ/{r}/Win");
                            var rLose = saved.GetInt($"Ending/Champ/{r}/Lose");
                            // Ties in win rate, including every champion with no games at 0, are
                            // broken by games played; e.g. 2 of 4 and 1 of 2 both give 50, and the
                            // 4-game champion sorts after in ascending order.
                            var lr = (float)lWin * 100 / System.Math.Max(lWin + lLose, 1);
                            var rr = (float)rWin * 100 / System.Math.Max(rWin + rLose, 1);
                            if (lr == rr)
                                return (lWin + lLose).CompareTo(rWin + rLose);
                            else
                                return lr.CompareTo(rr);
                        });
                        break;
                    }
                case ChampStatPanel.SortCategory.Pick:
                    {
                        champs.Sort((string l, string r) =>
                        {
                            var lWin = saved.GetInt($"Ending/Champ/{l}/Win");
                            var lLose = saved.GetInt($"Ending/Champ/{l}/Lose");
                            var rWin = saved.GetInt($"Ending/Champ/{r}/Win");
                            var rLose = saved.GetInt($"Ending/Champ/{r}/Lose");
                            return (lWin + lLose).CompareTo(rWin + rLose);
                        });
                        break;
                    }
                case ChampStatPanel.SortCategory.Win:
                    {
                        champs.Sort((string l, string r) =>
                        {
                            var lWin = saved.GetInt($"Ending/Champ/{l}/Win");
                            var rWin = saved.GetInt($"Ending/Champ/{r}/Win");
                            return lWin.CompareTo(rWin);
                        });
                        break;
                    }
                case ChampStatPanel.SortCategory.Lose:
                    {
                        champs.Sort((string l, string r) =>
                        {
                            var lLose = saved.GetInt($"Ending/Champ/{l}/Lose");
                            var rLose = saved.GetInt($"Ending/Champ/{r}/Lose");
                            return lLose.CompareTo(rLose);
                        });
                        break;
                    }
                case ChampStatPanel.SortCategory.Rate:
                    {
                        champs.Sort((string l, string r) =>
                        {
                            var lKill = saved.GetInt($"Ending/Champ/{l}/Kill");
                            var lDeath = saved.GetInt($"Ending/Champ/{l}/Death");
                            var lAssist = saved.GetInt($"Ending/Champ/{l}/Assist");
                            var rKill = saved.GetInt($"Ending/Champ/{r}/Kill");
                            var rDeath = saved.GetInt($"Ending/Champ/{r}/Death");
                            var rAssist = saved.GetInt($"Ending/Champ/{r}/Assist");
                            // The same ratio HistoryStatSlot shows: kills plus assists over
                            // deaths, or times 1.2 when there are no deaths.
                            float lr = lKill + lAssist;
                            float rr = rKill + rAssist;
                            if (lDeath == 0) lr *= 1.2f; else lr /= lDeath;
                            if (rDeath == 0) rr *= 1.2f; else rr /= rDeath;
                            return lr.CompareTo(rr);
                        });
                        break;
                    }
            }

            if (IsDesc)
                champs.Reverse();
        }

        void InitData()
        {
            var saved = Store.Global.Get<EventData>(NetworkHandler.PlayerIndex);

            // The win rate uses Max(1, ...), so zero games reads 0.00; e.g. 30 wins and 10 losses
            // give 40 matches and a 75.00 win rate.
            var win = saved.GetInt("Ending/Win");
            var lose = saved.GetInt("Ending/Lose");
            Total.SetBuildParam(new Dictionary<string, string>
            {
                { "match", $"{win + lose}" },
                { "win", $"{win}" },
                { "lose", $"{lose}" },
                { "win_rate", $"{win * 100f / Mathf.Max(1, win + lose):0.00}" },
            });
            WinStreak.SetBuildParam(new Dictionary<string, string>
            {
                { "value", $"{saved.GetInt("Ending/MaxWinStreak")}" },
            });
            LoseStreak.SetBuildParam(new Dictionary<string, string>
            {
                { "value", $"{saved.GetInt("Ending/MaxLoseStreak")}" },
            });
            MaxKill.SetBuildParam(new Dictionary<string, string>
            {
                { "value", $"{saved.GetInt("Ending/MaxKill")}" },
            });

            // The headers receive the current column and direction on every rebuild, so a change
            // made through SetCategory reaches them.
            foreach (var header in StatHeader)
            {
                header.Init(this, SortingCategory, IsDesc);
            }

            // Only champions of the current patch are listed, by name, which is also the key into
            // the saved Ending/Champ counters.
            var items = Store.Global.Config.Game.GetChampionsByPatch(Store.Global.Get<TodayData>().Patch).Select(c => c.Name).ToList();

            SortChamps(items);

            // Rank is the row's position after sorting, so it follows the chosen column and
            // direction rather than one fixed stat.
            int rank = 1;
            foreach (var id in items)
            {
                var go = Instantiate(StatPrefab);
                go.GetComponent<HistoryStatSlot>().Init(rank, id);
                go.transform.SetParent(StatContainer, false);
                rank++;
            }
        }
    }
}
