/*
 * Shows a paged upgrade shop for the local player. Each tab stands for one GamingHouse level: tab
 * t shows the house upgrade of level t+1 and, as UpgradeSlot rows, every non-house upgrade that
 * lists that house as a prerequisite. LB and RB page through the tabs with wraparound. LateUpdate
 * copies the focused slot or tab button into the info panel, and GamingHouseUpgrade buys the tab's
 * house after checks and a confirmation modal. PreFocused records what the info panel was last
 * drawn for, so the panel redraws only when focus changes or that record is cleared.
 */
using System.Collections.Generic;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Ver2 {
    public class UpgradePopup : PopupWindow {
        public InputHandler Input;
        public List<UpgradeConfig> Upgrades;
        public I18nLabel TabTitle;
        public Image TabIcon;
        public GameObject TabUpgrade;
        public GameObject TabUpgradeButton;
        public Transform List;
        public Image InfoIcon;
        public I18nLabel InfoTitle;
        public I18nLabel InfoDesc;
        public I18nLabel InfoWarn;
        public Text InfoCost;
        public Text Gold;
        public GameObject InfoDone;
        public GameObject InfoCostBlock;
        public GameObject Cover;
        public GameObject SlotPrefab;
        public SfxInfo OnBuy;

        /// <summary>
        /// Slot objects that InitTab built for the current tab; each rebuild destroys them and
        /// clears the list.
        /// </summary>
        List<GameObject> Slots = new List<GameObject>();
        /// <summary>
        /// The focused object the info panel was last drawn for. LateUpdate skips work while focus
        /// still equals it, and clearing it lets the first-upgrade fallback apply again.
        /// </summary>
        GameObject PreFocused;

        /// <summary>
        /// Read fresh from the global store on each access, keyed by the local player index.
        /// </summary>
        UIData Data => Store.Global.Get<UIData>(NetworkHandler.PlayerIndex);
        /// <summary>
        /// Highest GamingHouse level, which is the tab count. Non-house entries score -1, so they
        /// never win. With house levels 1 to 3 this gives 3, and the tabs are 0 to 2. Max throws on
        /// an empty Upgrades list.
        /// </summary>
        int HouseMaxLevel => Upgrades.Max(u => u.Type == UpgradeType.GamingHouse ? u.Level : -1);

        /// <summary>
        /// Binds the shoulder buttons to tab paging.
        /// </summary>
        void Start() {
            Input.BindButton(ButtonType.LB, 0, OnLB);
            Input.BindButton(ButtonType.RB, 0, OnRB);
        }

        public void OnLB() {
            // Steps back one tab with wrap. Adding HouseMaxLevel first keeps the dividend
            // non-negative, because C# % keeps the sign of the dividend. With 3 tabs, tab 0 gives
            // (0+3-1)%3 = 2.
            Data.ChangeTab((Data.UpgradeTab + HouseMaxLevel - 1) % HouseMaxLevel);
            // Forgets the last drawn focus, so the info panel is not left showing an upgrade from
            // the old tab.
            PreFocused = null;
            if (InputHandler.IsPad) {
                InputHandler.Focused = null;
            }
            // Rebuilds the slots for the new tab before focus is handed back to the popup.
            InitTab();
            GetComponent<UIElement>().TriggerFocus();
        }

        public void OnRB() {
            // Steps forward with wrap: with 3 tabs, tab 2 gives (2+1)%3 = 0. The remaining steps
            // are the same as in OnLB.
            Data.ChangeTab((Data.UpgradeTab + 1) % HouseMaxLevel);
            PreFocused = null;
            if (InputHandler.IsPad) {
                InputHandler.Focused = null;
            }
            InitTab();
            GetComponent<UIElement>().TriggerFocus();
        }

        /// <summary>
        /// Each opening rebuilds the current tab from the upgrade state at that moment.
        /// </summary>
        protected override void OpenInternal() {
            InitTab();
        }

        void InitTab() {
            // Unity's Destroy completes at the end of the frame, so the list is cleared right away
            // and the old slots are not reused.
            foreach (var m in Slots) {
                Destroy(m);
            }
            Slots.Clear();

            // Tab t maps to the house upgrade of level t+1; Find returns null if no such level
            // exists.
            var house = Upgrades.Find(u => u.Type == UpgradeType.GamingHouse && u.Level == Data.UpgradeTab + 1);
            // The house purchase block shows only while that level is unbought and its
            // prerequisites are met.
            TabUpgrade.SetActive(!house.IsDone(NetworkHandler.PlayerIndex) && house.OkPre(NetworkHandler.PlayerIndex));
            TabTitle.text = $"{house.Type.ToType()}.name";
            TabTitle.SetBuildParam(new() { {"level", house.Level.ToString()}});
            TabIcon.sprite = house.Icon;

            // The tab's contents: every non-house upgrade that names this house level as a
            // prerequisite.
            var upgrades = Upgrades.FindAll(u => u.Pre.Contains(house) && u.Type != UpgradeType.GamingHouse);
            foreach (var config in upgrades) {
                // True when another upgrade in this tab requires this one; the slot then shows its
                // Next marker.
                var hasNext = upgrades.Find(u => u.Pre.Contains(config)) != null;
                var slot = Instantiate(SlotPrefab);
                // Passing false keeps the prefab's local layout rather than its world position.
                slot.transform.SetParent(List, false);
                slot.GetComponent<UpgradeSlot>().Init(this, config, hasNext);
                Slots.Add(slot);
            }

            // Cover stays over the tab until its house level is bought.
            Cover.SetActive(!house.IsDone(NetworkHandler.PlayerIndex));
        }

        /// <summary>
        /// Makes the next LateUpdate treat the current focus as new; UpgradeSlot.Click calls it
        /// after a purchase.
        /// </summary>
        public void ResetPre() {
            PreFocused = null;
        }

        void LateUpdate() {
            // Gold refreshes every frame, ahead of the early exit, so the display follows any
            // spending.
            Gold.text = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Gold.ToString();

            // The info panel redraws only when focus differs from what it was last drawn for.
            if (InputHandler.Focused == PreFocused) {
                return;
            }

            var house = Upgrades.Find(u => u.Type == UpgradeType.GamingHouse && u.Level == Data.UpgradeTab + 1);
            var upgrades = Upgrades.FindAll(u => u.Pre.Contains(house) && u.Type != UpgradeType.GamingHouse);
            UpgradeConfig config = null;
            // Choice order: the focused slot's upgrade first. Next comes the tab's house while
            // that house is unbought and its button is focused. If no focus was recorded yet, the
            // tab's first upgrade is used, which needs the tab to be non-empty. Any other focus
            // leaves the panel as it is.
            if (InputHandler.Focused && InputHandler.Focused.GetComponent<UpgradeSlot>()) {
                config = InputHandler.Focused.GetComponent<UpgradeSlot>().Config;
            } else if (!house.IsDone(NetworkHandler.PlayerIndex) && InputHandler.Focused == TabUpgradeButton) {
                config = house;
            } else if (PreFocused == null) {
                config = upgrades[0];
            } else {
                return;
            }

            InfoTitle.text = $"{config.Type.ToType()}.name";
            InfoTitle.SetBuildParam(new() { { "level", config.Level.ToString() } });
            InfoIcon.sprite = config.Icon;
            // The description key includes the level, so each level has its own text.
            InfoDesc.text = $"{config.Type.ToType()}.desc{config.Level}";
            // A bought upgrade swaps its cost block for the done marker.
            if (config.IsDone(NetworkHandler.PlayerIndex)) {
                InfoCostBlock.SetActive(false);
                InfoDone.SetActive(true);
            } else {
                InfoCostBlock.SetActive(true);
                InfoDone.SetActive(false);
                InfoCost.text = config.Cost.ToString();
            }

            // The warning shows while any prerequisite is unmet.
            InfoWarn.gameObject.SetActive(!config.OkPre(NetworkHandler.PlayerIndex));
            // Each unmet prerequisite overwrites the name parameter, so the warning names the last
            // unmet one in Pre order.
            foreach (var pre in config.Pre) {
                if (pre.IsDone(NetworkHandler.PlayerIndex)) continue;
                var name = new I18nString($"{pre.Type.ToType()}.name", I18n.Info.Table).Build(new() {
                    {"level", pre.Level.ToString()},
                });
                InfoWarn.SetBuildParam(new() {
                    {"name", name},
                });
            }

            // Recorded only after a redraw, so the skip check above compares focus against what is
            // on screen.
            PreFocused = InputHandler.Focused;
        }

        /// <summary>
        /// Buys the current tab's house level. The checks run in order: prerequisites, then gold,
        /// then already bought. The first one that fails shows its modal and returns, so a locked
        /// house reports no_pre even when gold is also short.
        /// </summary>
        public void GamingHouseUpgrade() {
            var house = Upgrades.Find(u => u.Type == UpgradeType.GamingHouse && u.Level == Data.UpgradeTab + 1);
            var gold = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Gold;
            if (!house.OkPre(NetworkHandler.PlayerIndex)) {
                Modal.Init("upgrade.no_pre", null, "common.close");
                return;
            }
            
            if (gold < house.Cost) {
                Modal.Init("upgrade.no_gold", null, "common.close");
                return;
            }

            if (house.IsDone(NetworkHandler.PlayerIndex)) {
                Modal.Init("upgrade.already_done", null, "common.close");
                return;
            }

            // The localized name with its level fills the confirmation text, together with the
            // cost.
            var name = new I18nString($"{house.Type.ToType()}.name", I18n.Info.Table).Build(new() {
                    {"level", house.Level.ToString()},
            });
            // Runs on confirmation. It applies the purchase and rebuilds the tab so that Cover,
            // the slots and the house block show it, then refocuses the popup and pops the focus
            // stack.
            Modal.Init(() => {
                AudioHandler.PlayOneShot(OnBuy);
                house.Apply(NetworkHandler.PlayerIndex);
                InitTab();
                GetComponent<UIElement>().TriggerFocus();
                FocusStack.Pop(true);
            }, "upgrade.process", new() { { "upgrade", name }, { "gold", house.Cost.ToString() } }, "common.yes", null, "common.cancel");
        }
    }
}
