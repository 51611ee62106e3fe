/*
 * Drives one recruit slot of the popup, bound to entry Idx of the player's TodayData.Recruits.
 * Init hides all four panels, then shows Locked when the index is past the facility limit, and
 * otherwise shows Try, Progress or Result according to the entry's state. In Try, Tab picks one of
 * Config.Recruits and LB/RB cycle through them. TryRecruit, Remove, Cancel and Recruit each open a
 * confirm modal whose callback changes TodayData, pops the modal's focus and calls Init again to
 * redraw the slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Syvovan;
using Syvovan.UI;

namespace Ver2
{
    public class RecruitSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Config Config;

        public InputHandler Input;
        public GameObject Locked;
        public GameObject Try;
        public GameObject Progress;
        public GameObject Result;

        public I18nLabel TryTitle;
        public Text TryPage;
        public I18nLabel TryDesc;
        public I18nLabel TryTerm;
        public Text TryCost;
        public GameObject TryWarn;
        public UIElement TryProgress;
        public I18nLabel ProgressTitle;
        public I18nLabel ProgressDesc;
        public I18nLabel ProgressTerm;
        public Text DoneCost;

        public GameObject LBIcon;
        public GameObject RBIcon;

        RecruitPopup Popup;
        int Idx;
        int Tab;
        /// <summary>
        /// Read from the store again on every access, so it reflects changes made by TodayData
        /// calls.
        /// </summary>
        RecruitInfo Info => Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Recruits[Idx];

        void Start() {
            // LB and RB switch recruit types only while the Try panel is both active and hovered.
            Input.BindButton(
                ButtonType.LB,
                h => Try.GetComponent<UIElement>().State == UIState.Hover && Try.activeSelf,
                OnLB
            );
            Input.BindButton(
                ButtonType.RB,
                h => Try.GetComponent<UIElement>().State == UIState.Hover && Try.activeSelf,
                OnRB
            );
        }

        public void OnLB() {
            // Adding Count before subtracting keeps the result non-negative: with 3 types, Tab 0
            // becomes (0 + 3 - 1) % 3 = 2, which wraps to the last type.
            Tab = (Tab + Config.Recruits.Count - 1) % Config.Recruits.Count;
            InitTry();
        }

        public void OnRB() {
            Tab = (Tab + 1) % Config.Recruits.Count;
            InitTry();
        }

        public void Init(RecruitPopup popup, int idx) {
            Idx = idx;
            Popup = popup;
            // Clears the check flag and sends a check request for this index to the server before
            // the panels are rebuilt.
            Info.NeedCheck = false;
            // Tab restores the type last chosen for this slot, and InitProgress uses it for its
            // text.
            Tab = Info.Tab;
            NetworkHandler.Instance.SendToServer(new RecruitCheckPacket { Index = idx });

            // All panels start hidden, so a repeated Init after an action leaves exactly one of
            // them showing.
            Locked.SetActive(false);
            Try.SetActive(false);
            Progress.SetActive(false);
            Result.SetActive(false);

            LBIcon.SetActive(InputHandler.IsPad);
            RBIcon.SetActive(InputHandler.IsPad);

            // Slots at or past the facility's RecruitLimit are locked whatever their stored state.
            // With a limit of 2, slots 0 and 1 are open and index 2 onward shows Locked.
            if (idx >= Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.RecruitLimit) {
                InitLock();
                return;
            }

            if (Info.NowState == RecruitInfo.State.Empty) {
                InitTry();
            } else if (Info.NowState == RecruitInfo.State.Progress) {
                InitProgress();
            } else {
                InitResult();
            }
        }

        void InitLock() {
            Locked.SetActive(true);
        }

        void InitTry() {
            // RecruitUsable is a bitmask over recruit types; Tab 2, for example, tests 1 << 2 = 4.
            bool usable = (Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.RecruitUsable & (1 << Tab)) != 0;
            var reruit = Config.Recruits[Tab];

            Try.SetActive(true);
            TryTitle.text = $"recruit.type.{reruit.Name}.name";
            TryPage.text = $"({Tab + 1}/{Config.Recruits.Count})";
            TryDesc.text = $"recruit.type.{reruit.Name}.desc";
            TryTerm.SetBuildParam(new Dictionary<string, string>
            {
                { "week", reruit.UpgradedTerm.ToString() }
            });
            TryCost.text = reruit.UpgradedCost.ToString();
            // An unusable type still shows its details, with the warning shown and TryProgress
            // marked focused, and TryRecruit refuses it.
            TryWarn.SetActive(!usable);
            TryProgress.GetComponent<UIHover>().Focused = !usable;
        }

        void InitProgress() {
            var reruit = Config.Recruits[Tab];

            Progress.SetActive(true);
            ProgressTitle.text = $"recruit.type.{reruit.Name}.name";
            ProgressDesc.text = $"recruit.type.{reruit.Name}.progress";
            // The week count here is the slot's remaining Wait, not the type's term.
            ProgressTerm.SetBuildParam(new Dictionary<string, string>
            {
                { "week", Info.Wait.ToString() }
            });
        }

        void InitResult() {
            Result.SetActive(true);
            // The Result panel uses the AthleteBrief on this object to show the found athlete, and
            // DoneCost shows the salary that Recruit compares with gold.
            GetComponent<AthleteBrief>().Init(Info.Result);
            DoneCost.text = Info.Result.Salary.ToString();
        }

        public void TryRecruit() {
            var reruit = Config.Recruits[Tab];
            var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            bool usable = (today.Facility.RecruitUsable & (1 << Tab)) != 0;

            // These checks run before any confirm modal opens: an unusable type returns silently,
            // and too little gold shows a notice that can only be closed.
            if (!usable)
                return;

            if (today.Gold < reruit.UpgradedCost) {
                Modal.Init("recruit.no_gold", null, "common.close");
                return;
            }

            Modal.Init(() => {
                // Tab is stored before TryRecruit so that the re-run Init reads it back as this
                // slot's type.
                Info.Tab = Tab;
                today.TryRecruit(Idx);
                FocusStack.Pop(true);
                Init(Popup, Idx);
                // After the modal closes and the slot is redrawn, hover is reset, input focus is
                // cleared and the popup takes focus back.
                GetComponent<UIElement>().SetState(UIState.Normal);
                InputHandler.Focused = null;
                Popup.GetComponent<UIElement>().TriggerFocus();
            }, "recruit.confirm_trying", null, "common.yes", null, "common.cancel");
        }

        /// <summary>
        /// Remove and Cancel make the same RemoveRecruit call and redraw; they differ only in the
        /// confirmation text.
        /// </summary>
        public void Remove() {
            Modal.Init(() => {
                Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).RemoveRecruit(Idx);
                FocusStack.Pop(true);
                Init(Popup, Idx);
                GetComponent<UIElement>().TriggerFocus();
            }, "recruit.confirm_remove", null, "common.yes", null, "common.cancel");
        }

        public void Cancel() {
            Modal.Init(() => {
                Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).RemoveRecruit(Idx);
                FocusStack.Pop(true);
                Init(Popup, Idx);
                GetComponent<UIElement>().TriggerFocus();
            }, "recruit.confirm_cancel", null, "common.yes", null, "common.cancel");
        }

        public void Recruit() {
            TodayData today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            TeamInfo team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);

            // The checks run in order and stop at the first failure: salary against gold, then
            // roster size equal to AthleteLimit, then the TodayType bit 256 that RecruitPopup also
            // uses for Warn.
            if (today.Gold < Info.Result.Salary) {
                Modal.Init("recruit.no_gold", null, "common.close");
                return;
            }

            if (today.Facility.AthleteLimit == team.Athletes.Count) {
                Modal.Init("recruit.limit_num", null, "common.close");
                return;
            }

            if ((today.TodayType & 256) == 0) {
                Modal.Init("recruit.limit_period", null, "common.close");
                return;
            }

            Modal.Init(() => {
                today.Recruit(Idx);
                FocusStack.Pop(true);
                Init(Popup, Idx);
                GetComponent<UIElement>().TriggerFocus();
            }, "recruit.confirm_recruit", null, "common.yes", null, "common.cancel");
        }

        void Update() {
            LBIcon.SetActive(InputHandler.IsPad);
            RBIcon.SetActive(InputHandler.IsPad);


            // With a pad, hover on the three panels follows whether the focused object is this
            // slot or inside it; with a mouse, the pointer handlers set hover instead.
            if (!InputHandler.IsPad)
                return;

            if (InputHandler.Focused != null && InputHandler.Focused.transform.GetComponentInParent<RecruitSlot>() == this) {
                Try.GetComponent<UIElement>().SetState(UIState.Hover);
                Progress.GetComponent<UIElement>().SetState(UIState.Hover);
                Result.GetComponent<UIElement>().SetState(UIState.Hover);
                return;
            }

            Try.GetComponent<UIElement>().SetState(UIState.Normal);
            Progress.GetComponent<UIElement>().SetState(UIState.Normal);
            Result.GetComponent<UIElement>().SetState(UIState.Normal);
        }

        public void OnPointerEnter(PointerEventData eventData) {
            // Hover is set on all three panels, hidden ones included, so whichever panel is
            // showing matches.
            Try.GetComponent<UIElement>().SetState(UIState.Hover);
            Progress.GetComponent<UIElement>().SetState(UIState.Hover);
            Result.GetComponent<UIElement>().SetState(UIState.Hover);
        }

        public void OnPointerExit(PointerEventData eventData) {
            Try.GetComponent<UIElement>().SetState(UIState.Normal);
            Progress.GetComponent<UIElement>().SetState(UIState.Normal);
            Result.GetComponent<UIElement>().SetState(UIState.Normal);
        }
    }
}
