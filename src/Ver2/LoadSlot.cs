/*
 * Draws one save file as a row in the load list and sends clicks back to the owning LoadUI. LoadUI
 * calls Init with the file path, which reads a preview from Store and fills the logo, name,
 * league, record, gold and play time. Each frame the row's buttons follow LoadUI.IsDeleteState, so
 * toggling the mode needs no rebuild. A click either deletes or loads, depending on that mode.
 */
using Syvovan;
using Syvovan.UI;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ver2 {
    public class LoadSlot : MonoBehaviour {
        public Config Config;
        public Image Logo;
        public Text Name;
        public Image LeagueIcon;
        public I18nLabel LeagueName;
        public I18nLabel State;
        public Text Gold;
        public I18nLabel Playing;
        public GameObject Action;
        public GameObject Delete;
        public GameObject Load;

        private LoadUI UI;
        private string Path;
        private bool IsAuto;


        /// <summary>
        /// The same click target either loads or deletes, decided by the list's current mode.
        /// </summary>
        public void Click() {
            if (UI.IsDeleteState) {
                TryDelete();
                return;
            }
            TryLoad();
        }

        private void TryDelete() {
            UI.DeleteSlot(Path);
        }

        private void TryLoad() {
            UI.LoadSlot(Path);
        }

        public void Init(LoadUI ui, string path, bool isAuto) {
            IsAuto = isAuto;
            UI = ui;
            Path = path;
            var preview = Store.ReadPreview(path);
            // A preview with no custom logo data falls back to the stock team logo, indexed by its
            // symbol.
            Logo.sprite = preview.CustomLogo.RawData == null ? Config.TeamLogo.Symbol[preview.Symbol] : preview.CustomLogo.Logo;
            Name.text = preview.Name;
            var comp = Config.GetCompetitionConfigByLevel(preview.LeagueLevel);
            LeagueIcon.sprite = Config.CompetitionLogo.Symbol[preview.LeagueLevel];
            LeagueName.SetBuildParam(
                new() {
                    {"year", $"{preview.Year}"},
                    {"league", comp.Name }
                }
            );
            this.State.SetBuildParam(
                new() {
                    {"rank", $"{preview.Rank}" },
                    {"win", $"{preview.Win}" },
                    {"lose", $"{preview.Lose}" },
                    {"set_diff", $"{preview.SetDiff:+#;-#;+0}" }
                }
            );
            Gold.text = $"{preview.Gold}";
            Playing.SetBuildParam(
                new() {
                    {"hour", $"{preview.PlayTimeSecond / 3600}" },
                    {"minute", $"{preview.PlayTimeSecond % 3600 / 60}" }
                }
            );
            Load.SetActive(!UI.IsDeleteState);
            Delete.SetActive(UI.IsDeleteState);
            // This equals "not (auto and delete mode)": the auto save row loses its action button
            // only while deleting.
            Action.SetActive(!IsAuto || (IsAuto && !UI.IsDeleteState));
        }

        /// <summary>
        /// Repeats the button state from Init every frame so rows react to ToggleState without
        /// being rebuilt.
        /// </summary>
        void LateUpdate() {
            Load.SetActive(!UI.IsDeleteState);
            Delete.SetActive(UI.IsDeleteState);
            Action.SetActive(!IsAuto || (IsAuto && !UI.IsDeleteState));
            if (InputHandler.IsPad) {
                // On a gamepad, if focus was lost or sits on a hidden object, such as a
                // just-deleted row, it returns to the load window.
                if (InputHandler.Focused == null || !InputHandler.Focused.activeInHierarchy) {
                    UI.GetComponent<UIElement>().TriggerFocus();
                }
            }
        }
    }
}
