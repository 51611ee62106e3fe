/*
 * Shows a contract-renewal news item in which the player marks each athlete on their team to keep
 * (Ok) or release (Cancel), four athletes per page. The Ok and Cancel ID sets live on the shared
 * ContractNews object, so the ContractSlot rows and this panel read and write the same state.
 * Every change ends in UpdateButtonState, which refreshes the rows, the counters and the gold
 * preview. Render rebuilds the page and needs Info, which InitInternal sets first. ConfirmNews
 * checks that everyone is decided and affordable, then either sends the choice to the server or
 * applies it locally through Contract.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

namespace Ver2
{
    public class ContractNewsContents : NewsContents
    {
        public Transform Container;
        public GameObject AthleteSlotPrefab;
        public Text PageLabel;
        public I18nLabel DescLabel;
        public I18nLabel StateLabel;
        public GameObject WarnLabel;
        public GameObject Rect;
        public GameObject Complete;
        public Text Gold;
        public Text Cost;
        public Text After;

        ContractNews Info;
        readonly List<GameObject> Contents = new List<GameObject>();
        int NowPage = 1;
        int TotalPage;

        public override void Start()
        {
            base.Start();
            var handler = GameObject.FindGameObjectWithTag("InputHandler").GetComponent<InputHandler>();
            handler.BindButton(ButtonType.LB, 0, OnLB);
            handler.BindButton(ButtonType.RB, 0, OnRB);
        }

        /// <summary>
        /// Steps back one page, wrapping from page 1 to the last; with 3 pages, pressing LB on page
        /// 1 goes to page 3. Render runs before TriggerFocus so focus lands on the newly built
        /// rows.
        /// </summary>
        public void OnLB()
        {
            NowPage--;
            if (NowPage == 0)
                NowPage = TotalPage;
            Render();
            TriggerFocus();
        }

        /// <summary>
        /// Steps forward one page, wrapping past the last page back to page 1.
        /// </summary>
        public void OnRB()
        {
            NowPage++;
            if (NowPage > TotalPage)
                NowPage = 1;
            Render();
            TriggerFocus();
        }

        protected override void InitInternal(News news)
        {
            Info = news as ContractNews;
            Render();
        }

        /// <summary>
        /// Marks every athlete Ok; clearing Cancel first keeps each ID in at most one of the two
        /// sets.
        /// </summary>
        public void AllOk()
        {
            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
            Info.Cancel.Clear();
            foreach (var athlete in team.Athletes)
            {
                Info.Ok.Add(athlete.ID);
            }
            UpdateButtonState();
        }

        /// <summary>
        /// Mirror of AllOk: clears Ok and puts every athlete in Cancel.
        /// </summary>
        public void AllCancel()
        {
            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
            Info.Ok.Clear();
            foreach (var athlete in team.Athletes)
            {
                Info.Cancel.Add(athlete.ID);
            }
            UpdateButtonState();
        }

        void Render()
        {
            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);

            // Drops decisions for IDs no longer on the team, so the counters and cost below only
            // count current athletes.
            Info.Ok.RemoveWhere(id => team.Athletes.Find(a => a.ID == id) == null);
            Info.Cancel.RemoveWhere(id => team.Athletes.Find(a => a.ID == id) == null);

            DescLabel.text = Info.ContentsKey;
            // A finished contract shows only the completion view and builds no rows.
            if (Info.IsComplete)
            {
                Rect.SetActive(false);
                Container.gameObject.SetActive(false);
                Complete.SetActive(true);
                return;
            }
            Complete.SetActive(false);
            // Rounds the page count up: 9 athletes give (9+3)/4 = 3 pages, 8 give 2, and an empty
            // team gives 0.
            TotalPage = (team.Athletes.Count + 3) / 4;
            // Takes the current page's slice; page 2 skips the first 4 athletes and takes up to
            // the next 4.
            var athletes = team.Athletes.Skip((NowPage - 1) * 4).Take(4).ToList();
            // Old rows are destroyed before new ones are built, so Contents only holds the rows of
            // the shown page.
            foreach (var g in Contents)
            {
                Destroy(g);
            }
            Contents.Clear();

            foreach (var athlete in athletes)
            {
                var go = Instantiate(AthleteSlotPrefab);
                go.GetComponent<ContractSlot>().Init(this, athlete, Info);
                go.transform.SetParent(Container, false);
                Contents.Add(go);
            }
            UpdateButtonState();
        }

        /// <summary>
        /// Refreshes the visible rows, the page label, the decided/total counter and the gold
        /// preview from the Ok and Cancel sets.
        /// </summary>
        void UpdateButtonState()
        {
            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
            foreach (var go in Contents)
            {
                go.GetComponent<ContractSlot>().UpdateButtonState();
            }

            PageLabel.text = string.Format("{0}/{1}", NowPage, TotalPage);

            StateLabel.SetBuildParam(new Dictionary<string, string>()
            {
                { "now", (Info.Ok.Count + Info.Cancel.Count).ToString() },
                { "total", team.Athletes.Count.ToString() },
            });

            int gold = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Gold;
            // Cost sums the next salary of each athlete marked Ok; with 100 gold and a cost of
            // 130, after is -30 and the warning shows.
            int cost = Info.Ok.Sum(id => team.Athletes.Find(a => a.ID == id).NextSalary);
            int after = gold - cost;

            Gold.text = gold.ToString();
            Cost.text = cost.ToString();
            After.text = after.ToString();

            WarnLabel.SetActive(after < 0);
        }

        /// <summary>
        /// Moves the ID from Cancel into Ok, so the athlete is never in both.
        /// </summary>
        public void Ok(int id)
        {
            Info.Cancel.Remove(id);
            Info.Ok.Add(id);
            UpdateButtonState();
        }

        public void Cancel(int id)
        {
            Info.Ok.Remove(id);
            Info.Cancel.Add(id);
            UpdateButtonState();
        }

        /// <summary>
        /// Applies the decision locally: pays the total Ok salary, removes the Cancel athletes,
        /// then moves each remaining athlete's Salary to NextSalary and publishes a ContractEvent
        /// for it.
        /// </summary>
        void Contract()
        {
            var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
            int cost = Info.Ok.Sum(id => team.Athletes.Find(a => a.ID == id).NextSalary);
            today.AddGold(-cost);

            // ToList snapshots the matching athletes before any RemoveAthlete call runs.
            foreach (var athlete in team.Athletes.Where(a => Info.Cancel.Contains(a.ID)).ToList())
            {
                team.RemoveAthlete(athlete);
            }

            foreach (var athlete in team.Athletes)
            {
                athlete.Salary = athlete.NextSalary;
                EventHandler.Publish(new ContractEvent() { ID = athlete.ID, Year = athlete.PlayingSeason });
            }
        }

        public override void ConfirmNews()
        {
            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
            // Every athlete must be in Ok or Cancel; because the two sets never share an ID, their
            // combined count equals the number decided.
            if (Info.Ok.Count + Info.Cancel.Count < team.Athletes.Count)
            {
                Modal.Init("news.contract.warn_count", null, "common.close", null);
                return;
            }

            int cost = Info.Ok.Sum(id => team.Athletes.Find(a => a.ID == id).NextSalary);
            var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            // Refuses when current gold cannot cover the Ok salaries.
            if (today.Gold < cost)
            {
                Modal.Init("news.contract.warn", null, "common.close", null);
                return;
            }

            // In a networked game only the choice is sent, identified by this news item's index in
            // NewsAll; otherwise Contract applies it at once.
            if (NetworkHandler.Instance.State.IsInGame())
            {
                var payload = new ContractConfirmPacket()
                {
                    NewsID = today.NewsAll.FindIndex(news => news == Info),
                    Ok = Info.Ok,
                    Cancel = Info.Cancel
                };
                NetworkHandler.Instance.SendToServer(payload);
            }
            else
            {
                Contract();
            }
            // Marking complete and re-running Init redraws the panel in its completion view; in
            // detail mode the top focus entry is then popped.
            Info.IsComplete = true;
            Init(Info, InDetail);
            if (InDetail)
            {
                FocusStack.Pop();
            }
            TriggerFocus();
        }
    }
}
