/*
 * Roster news where the player picks first-team athletes. Athletes are paged six at a time, and LB
 * and RB wrap around the pages. A click toggles the athlete's ID in the news' FirstTeam within
 * MaxCount, and Render redraws after every change. Confirm needs at least MinCount picks; it sets
 * each athlete's Belong, sorts the team, sends the choice to the server and re-inits as complete.
 */
using System.Linq;
using UnityEngine;
using Syvovan.UI;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Ver2 {
    public class RosterContents : NewsContents {
        public GridContainer Container;
        public GameObject AthleteSlotPrefab;

        public Text PageLabel;
        public I18nLabel DescLabel;
        public I18nLabel InfoLabel;
        public I18nLabel StateLabel;

        public GameObject WarnLabel;
        public GameObject Rect;
        public GameObject Complete;

        private int NowPage = 1;
        private RosterNews Info;

        private int TotalPage;

        public override void Start() {
            base.Start();

            // Needs an object tagged InputHandler in the scene; the shoulder buttons page through
            // the roster.
            var handler = GameObject.FindGameObjectWithTag("InputHandler").GetComponent<InputHandler>();
            handler.BindButton(ButtonType.LB, 0, OnLB);
            handler.BindButton(ButtonType.RB, 0, OnRB);
        }

        public void OnLB() {
            NowPage--;

            // Stepping back from page 1 wraps to the last page.
            if (NowPage == 0) {
                NowPage = TotalPage;
            }

            Render();
        }

        public void OnRB() {
            NowPage++;

            // Stepping past the last page wraps to page 1.
            if (NowPage > TotalPage) {
                NowPage = 1;
            }

            Render();
        }

        protected override void InitInternal(News news) {
            Info = news as RosterNews;
            Render();
        }

        private void Render() {

            TeamInfo team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);

            // Drops IDs of athletes no longer on the team, so counts and checks use current
            // members only.
            Info.FirstTeam = Info.FirstTeam.Where(f => team.Athletes.Find(a => a.ID == f) != null).ToList();

            DescLabel.text = Info.ContentsKey;
            DescLabel.SetBuildParam(Info.ContentsParam);
            // The key comes from the news' time key, e.g. TimeKey "pre" gives
            // news.roster_pre.state.
            InfoLabel.text = "news.roster_" + Info.TimeKey + ".state";
            InfoLabel.SetBuildParam(new Dictionary<string, string>() {
                { "min", Info.MinCount.ToString() },
                { "max", Info.MaxCount.ToString() }
            });

            if (Info.IsComplete) {
                Rect.SetActive(false);
                Container.gameObject.SetActive(false);
                Complete.SetActive(true);
            }

            else {

                Complete.SetActive(false);
                // This is the ceiling of count/6: 13 athletes give (13+5)/6 = 3 pages, and an
                // empty team gives 0.
                TotalPage = (team.Athletes.Count + 5) / 6;

                // Page 2 skips 6 and takes athletes 6 to 11.
                var array = team.Athletes.Skip((NowPage - 1) * 6).Take(6).ToList();

                Container.UpdateData(AthleteSlotPrefab, (obj, data) => {
                    // A slot starts focused if its athlete is already in FirstTeam.
                    obj.GetComponent<RosterAthleteSlot>().Init(this, data, Info.FirstTeam.Contains(data.ID));
                }, array);

                PageLabel.text = string.Format("{0}/{1}", NowPage, TotalPage);

                StateLabel.SetBuildParam(new Dictionary<string, string>() {
                    { "now", Info.FirstTeam.Count.ToString()},
                    { "max", Info.MaxCount.ToString() }
                });

                WarnLabel.GetComponent<I18nLabel>().SetBuildParam(new Dictionary<string, string>() {
                    { "count", Info.MinCount.ToString() }
                });

                // The warning stays visible while fewer than MinCount are picked.
                WarnLabel.SetActive(Info.FirstTeam.Count < Info.MinCount);
            }
        }

        /// <summary>
        /// Removal is always allowed, but adding stops at MaxCount, so this method never grows
        /// FirstTeam past it.
        /// </summary>
        public void Toggle(int id) {
            if (Info.FirstTeam.Contains(id)) {
                Info.FirstTeam.Remove(id);
            }

            else if (Info.FirstTeam.Count < Info.MaxCount) {
                Info.FirstTeam.Add(id);
            }

            Render();
        }

        public override void ConfirmNews() {
            // Confirm does nothing while the pick is below MinCount.
            if (Info.FirstTeam.Count < Info.MinCount) {
                return;
            }

            var todayData = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);

            foreach (var a in team.Athletes) {
                if (Info.FirstTeam.Contains(a.ID)) {
                    a.Belong = AthleteBelong.FirstTeam;
                }

                else {
                    a.Belong = AthleteBelong.Academy;
                }
            }

            // Sorts by the enum order of Belong, grouping first-team and academy athletes
            // together.
            team.Athletes.Sort((a, b) => a.Belong.CompareTo(b.Belong));

            // NewsID is this news' position in today's NewsAll, matched by reference; it is -1 if
            // absent.
            NetworkHandler.Instance.SendToServer(new RosterConfirmPacket() {
                NewsID = todayData.NewsAll.FindIndex(news => news == Info),
                FirstTeam = Info.FirstTeam
            });

            Info.IsComplete = true;

            // Re-init with the same detail flag redraws the completed view.
            Init(Info, InDetail);

            if (InDetail) {
                Syvovan.UI.FocusStack.Pop(false);
            }

            TriggerFocus();
        }
    }
}
