/*
 * A popup that lists champion rank stats, either for the current patch or for all play, sorted by
 * a chosen category and direction. The list view works as a cache: OpenInternal returns at once
 * while the view holds rows, so every tab or category change clears the view first to force a
 * rebuild. Each rebuild reinitialises the headers so their arrows match the current sort, and
 * header clicks come back through SetCategory. Both shoulder buttons toggle between the two tabs,
 * and scroll hints show only while a pad is in use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Ver2
{
    public class ChampStatPanel : PopupWindow, IStatSortPanel
    {
        /// <summary>
        /// Win and Lose have no case in SortChamps, so choosing them keeps the fetched order,
        /// reversed when descending.
        /// </summary>
        public enum SortCategory
        {
            Name,
            WinRate,
            Pick,
            Ban,
            BanpickRate,
            Rate,
            Deal,
            Tank,
            Heal,
            Win,
            Lose
        }
        public InputHandler Input;
        public GameConfig Config;
        public GameObject ChampSlotPrefab;
        public UIList View;
        public GameObject Scroll;
        public GameObject ScrollText;
        public SortCategory SortingCategory;
        public bool IsDesc;
        public bool IsNowTab;
        public Button NowTab;
        public Button TotalTab;
        public List<ChampStatPanelHeader> Header;

        private void Start()
        {
            // LB and RB do the same thing, since with two tabs a toggle covers both directions.
            Input.BindButton(ButtonType.LB, 0, ToggleTab);
            Input.BindButton(ButtonType.RB, 0, ToggleTab);
        }

        private void UpdateState()
        {
            // The button of the tab already shown is disabled, and the other one is enabled.
            NowTab.interactable = !IsNowTab;
            TotalTab.interactable = IsNowTab;
        }

        public void SetNowTab(bool tab)
        {
            IsNowTab = tab;
            View.Clear();
            OpenInternal();
        }

        private void ToggleTab()
        {
            IsNowTab = !IsNowTab;
            View.Clear();
            OpenInternal();
        }

        protected override void OpenInternal()
        {
            // Rows already present mean the list is current; callers must call View.Clear first to
            // get a rebuild.
            if (View.Data.Count > 0)
            {
                return;
            }

            UpdateState();

            foreach (var item in Header)
            {
                item.Init(this, SortingCategory, IsDesc);
            }

            // The current tab picks which stat source fills the list.
            var champs = IsNowTab ? GameStat.GetChampionRanksNowPatch(Config) : GameStat.GetChampionRanks(Config, null);

            SortChamps(champs);

            int rank = 1;
            foreach (var item in champs)
            {
                View.Add<ChampionRankStat>(ChampSlotPrefab, (obj, data) =>
                {
                    var slot = obj.GetComponent<ChampStatSlot>();
                    slot.Init(rank, data);
                }, item);
                rank++;
            }

            View.FitHeight();
            // Set on open as well as in Update so the hints are right on the first frame.
            Scroll.SetActive(InputHandler.IsPad);
            ScrollText.SetActive(InputHandler.IsPad);
        }

        /// <summary>
        /// Clicking the active column flips the direction, and a new column starts descending.
        /// Example: Pick descending, clicking Pick gives ascending; clicking Ban then gives Ban
        /// descending.
        /// </summary>
        public void SetCategory(SortCategory category)
        {
            if (category == SortingCategory)
            {
                IsDesc = !IsDesc;
            }
            else
            {
                SortingCategory = category;
                IsDesc = true;
            }

            View.Clear();
            OpenInternal();
        }

        /// <summary>
        /// Every comparer sorts ascending, and descending order comes from reversing afterwards.
        /// Name compares the localised champion names, so the order follows the current language.
        /// WinRate and BanpickRate break ties by PickCount, so when descending the tied champion
        /// with more picks comes first.
        /// </summary>
        private void SortChamps(List<ChampionRankStat> champs)
        {
            switch (SortingCategory)
            {
                case SortCategory.Name:
                    {
                        champs.Sort((l, r) =>
                        {
                            return I18n.Info.Table.Get($"champion.{l.Name.ToEnLower()}").CompareTo(I18n.Info.Table.Get($"champion.{r.Name.ToEnLower()}"));
                        });
                    }
                    break;
                case SortCategory.WinRate:
                    {
                        champs.Sort((l, r) =>
                        {
                            if (l.WinRate == r.WinRate)
                            {
                                return l.PickCount.CompareTo(r.PickCount);
                            }

                            return l.WinRate.CompareTo(r.WinRate);
                        });
                    }
                    break;
                case SortCategory.Pick:
                    {
                        champs.Sort((l, r) =>
                        {
                            return l.PickCount.CompareTo(r.PickCount);
                        });
                    }
                    break;
                case SortCategory.Ban:
                    {
                        champs.Sort((l, r) =>
                        {
                            return l.BanCount.CompareTo(r.BanCount);
                        });
                    }
                    break;
                case SortCategory.BanpickRate:
                    {
                        champs.Sort((l, r) =>
                        {
                            if (l.BanpickRate == r.BanpickRate)
                            {
                                return l.PickCount.CompareTo(r.PickCount);
                            }

                            return l.BanpickRate.CompareTo(r.BanpickRate);
                        });
                    }
                    break;
                case SortCategory.Rate:
                    {
                        champs.Sort((l, r) =>
                        {
                            return l.Rate.CompareTo(r.Rate);
                        });
                    }
                    break;
                case SortCategory.Deal:
                    {
                        champs.Sort((l, r) =>
                        {
                            return l.AverDeal.CompareTo(r.AverDeal);
                        });
                    }
                    break;
                case SortCategory.Tank:
                    {
                        champs.Sort((l, r) =>
                        {
                            return l.AverTank.CompareTo(r.AverTank);
                        });
                    }
                    break;
                case SortCategory.Heal:
                    {
                        champs.Sort((l, r) =>
                        {
                            return l.AverHeal.CompareTo(r.AverHeal);
                        });
                    }
                    break;
            }

            // The reverse also flips the tie-break order, keeping it consistent with the main key.
            if (IsDesc)
            {
                champs.Reverse();
            }
        }

        /// <summary>
        /// The input device can change while the popup is open, so the hints are checked each
        /// frame.
        /// </summary>
        private void Update()
        {
            Scroll.SetActive(InputHandler.IsPad);
            ScrollText.SetActive(InputHandler.IsPad);
        }
    }
}
