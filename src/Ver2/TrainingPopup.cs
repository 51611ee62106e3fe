using System;
using System.Collections.Generic;
using Syvovan.UI;
using UnityEngine;

namespace Ver2
{
    /// <summary>
    /// The training plan, one athlete of the team at a time (LB/RB page through them): the daily
    /// training points left, spent with plus and minus on attack, defence, each champion and "New"
    /// (a new champion, of the chosen category once the facility allows it), and reset. The points
    /// stay on the plan and train every day (Athlete.ProcessTraining). It is InGameManager's
    /// Training group, which closes itself with B.
    /// </summary>
    public class TrainingPopup : PopupWindow
    {
        public InputHandler Input;
        public TrainingPointSlot Attack;
        public TrainingPointSlot Defence;
        public TrainingPointSlot New;
        public I18nLabel Category;
        public I18nLabel Remain;

        int Index;

        public Athlete Info => Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Athletes[Index];

        void Start()
        {
            Input.BindButton(ButtonType.LB, h => FocusStack.Top == GetComponent<CanvasGroup>(), OnLB);
            Input.BindButton(ButtonType.RB, h => FocusStack.Top == GetComponent<CanvasGroup>(), OnRB);
            Input.BindButton(ButtonType.B, h => FocusStack.Top == GetComponent<CanvasGroup>(), Close);
            Input.BindButton(ButtonType.ESC, h => FocusStack.Top == GetComponent<CanvasGroup>(), Close);
        }

        public void OnLB()
        {
            var count = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Athletes.Count;
            Index = (Index + count - 1) % count;
            Show();
        }

        public void OnRB()
        {
            Index = (Index + 1) % Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Athletes.Count;
            Show();
        }

        protected override void OpenInternal()
        {
            Index = 0;
        }

        protected override void OpenAfter()
        {
            Show();
        }

        /// <summary>
        /// Builds the shown athlete's card and rows: a row for each of its champions on the card's
        /// champion slots.
        /// </summary>
        void Show()
        {
            var brief = GetComponent<AthleteBrief>();
            brief.Init(Info);
            // Its new champion is seen now, so the badge's mark goes (a guest tells the host).
            if (Info.NewChamp != null)
            {
                Info.NewChamp = null;
                if (NetworkHandler.Instance.State == NetworkConnectState.Client)
                    NetworkHandler.Instance.SendToServer(new CheckNewChampPacket { ID = Info.ID });
            }
            Attack.Init(this, "Attack", "athlete.stat.attack");
            Defence.Init(this, "Defence", "athlete.stat.defence");
            New.Init(this, "New", "athlete.stat.new");
            foreach (var slot in brief.ExpSlots)
            {
                var champ = slot.GetComponent<MemberChampSlot>().Champ;
                slot.GetComponent<TrainingPointSlot>().Init(this, champ, $"champion.{champ.ToEnLower()}");
            }
            // The category of "New" comes with the coaching staff upgrade.
            Category.gameObject.SetActive(Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.CanUseCategoryNew);
            Render();
            GetComponent<UIElement>().TriggerFocus();
        }

        /// <summary>
        /// The points of each row and those left, after a change.
        /// </summary>
        public void Render()
        {
            Attack.Render();
            Defence.Render();
            New.Render();
            foreach (var slot in GetComponent<AthleteBrief>().ExpSlots)
            {
                slot.GetComponent<TrainingPointSlot>().Render();
            }
            Category.text = Info.NewChampCategory.ToKey();
            Remain.text = "member.remain_point";
            Remain.SetBuildParam(new Dictionary<string, string>
            {
                { "point", $"{Info.RemainPoint}" },
            });
        }

        public void PrevCategory()
        {
            ChangeCategory(c => c.Prev());
        }

        public void NextCategory()
        {
            ChangeCategory(c => c.Next());
        }

        /// <summary>
        /// A category with no champion left to learn falls back to Total (SetNewChampCategory), so
        /// it is passed over; Total always holds.
        /// </summary>
        void ChangeCategory(Func<ChampionCategory, ChampionCategory> step)
        {
            var category = Info.NewChampCategory;
            do
            {
                category = step(category);
                Info.SetNewChampCategory(category);
            } while (Info.NewChampCategory != category);
            Render();
        }

        public void ResetPoint()
        {
            Info.ResetPoint();
            Render();
        }
    }
}
