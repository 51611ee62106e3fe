/*
 * One upgrade row inside UpgradePopup. Init draws the name, icon, cost and the done, locked and
 * next markers from an UpgradeConfig. LateUpdate updates the cost color and the done and locked
 * markers every frame. Click runs the same purchase checks as the popup's house purchase; after
 * confirmation it applies the upgrade, redraws itself and makes the popup redraw its info panel.
 */
using System;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Ver2 {
    public class UpgradeSlot : MonoBehaviour {
        public I18nLabel Name;
        public Image Icon;
        public Text Cost;
        public GameObject DoneText;
        public GameObject Done;
        public GameObject Locked;
        public GameObject Next;
        public SfxInfo OnBuy;

        /// <summary>
        /// Set by Init and read by the popup to fill its info panel; it is not serialized, so it
        /// only ever gets a value at runtime.
        /// </summary>
        [NonSerialized]
        public UpgradeConfig Config;
        UpgradePopup Popup;

        /// <summary>
        /// Also called again after a purchase; hasNext shows the Next marker when another upgrade
        /// in the tab requires this one.
        /// </summary>
        public void Init(UpgradePopup popup, UpgradeConfig config, bool hasNext) {
            Popup = popup;
            Config = config;
            Name.text = $"{config.Type.ToType()}.name";
            Name.SetBuildParam(new() { { "level", config.Level.ToString() } });
            Icon.sprite = config.Icon;
            // The cost text gets a G suffix, so a cost of 300 reads "300G".
            Cost.text = $"{config.Cost}G";
            // Once bought, the cost hides and the done text shows; only Init sets these two, and
            // LateUpdate does not touch them.
            Cost.gameObject.SetActive(!config.IsDone(NetworkHandler.PlayerIndex));
            DoneText.SetActive(config.IsDone(NetworkHandler.PlayerIndex));
            Done.SetActive(config.IsDone(NetworkHandler.PlayerIndex));
            Locked.SetActive(!config.OkPre(NetworkHandler.PlayerIndex));
            Next.SetActive(hasNext);
        }

        void LateUpdate() {
            var gold = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Gold;
            var cost = Config.Cost;

            // The cost turns WarnRed whenever gold is below it, checked again every frame.
            if (gold < cost) {
                Cost.color = GetComponent<UILayout>().LayoutConfig.GetColor("WarnRed");
            } else {
                Cost.color = GetComponent<UILayout>().LayoutConfig.GetColor("White");
            }
            
            // Done and Locked are read again each frame, so buying a prerequisite elsewhere
            // unlocks this row.
            Done.SetActive(Config.IsDone(NetworkHandler.PlayerIndex));
            Locked.SetActive(!Config.OkPre(NetworkHandler.PlayerIndex));
        }

        public void Click() {
            var gold = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Gold;
            var cost = Config.Cost;
            // Same check order as the popup's house purchase: prerequisites, then gold, then
            // already bought.
            if (!Config.OkPre(NetworkHandler.PlayerIndex)) {
                Modal.Init("upgrade.no_pre", null, "common.close");
                return;
            }
            
            if (gold < cost) {
                Modal.Init("upgrade.no_gold", null, "common.close");
                return;
            }

            if (Config.IsDone(NetworkHandler.PlayerIndex)) {
                Modal.Init("upgrade.already_done", null, "common.close");
                return;
            }

            var name = new I18nString($"{Config.Type.ToType()}.name", I18n.Info.Table).Build(new() {
                    {"level", Config.Level.ToString()},
            });
            Modal.Init(() => {
                Config.Apply(NetworkHandler.PlayerIndex);
                // Running Init again draws the bought state; Next.activeSelf passes back the
                // hasNext value the earlier Init set.
                Init(Popup, Config, Next.activeSelf);
                // Makes the popup's info panel redraw at its next focus check.
                Popup.ResetPre();
                AudioHandler.PlayOneShot(OnBuy);
                FocusStack.Pop(true);

                // Outside a game, buying the last unbought upgrade publishes DoneUpgradeEvent,
                // with house levels counted among all upgrades.
                if (!NetworkHandler.Instance.State.IsInGame()) {
                    if (Popup.Upgrades.TrueForAll(u => u.IsDone(NetworkHandler.PlayerIndex))) {
                        EventHandler.Publish(new DoneUpgradeEvent());
                    }
                }
            }, "upgrade.process", new() { { "upgrade", name }, { "gold", Config.Cost.ToString() } }, "common.yes", null, "common.cancel");
        }
    }
}
