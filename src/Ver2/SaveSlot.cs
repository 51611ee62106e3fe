/*
 * Shows the preview of one save file and turns a click into a delete or an overwrite request on
 * its SaveUI, depending on the UI's delete mode. Init must run before Click or LateUpdate, since
 * both read UI. Auto slots hide the Action group and skip the per-frame button update.
 */
using UnityEngine;
using UnityEngine.UI;
using Syvovan;
using Syvovan.UI;

namespace Ver2
{
    public class SaveSlot : MonoBehaviour
    {
        public Config Config;
        public TeamLogoConfig LogoConfig;

        public Image Logo;
        public Text Name;
        public Image LeagueIcon;
        public I18nLabel LeagueName;
        public I18nLabel State;
        public Text Gold;
        public I18nLabel Playing;

        public GameObject Auto;

        public GameObject Action;
        public GameObject Overwrite;
        public GameObject Delete;

        SaveUI UI;
        string Path;

        public void Click() {
            if (UI.IsDeleteState)
                TryDelete();
            else
                TrySave();
        }

        void TryDelete() {
            UI.DeleteSlot(Path);
        }

        void TrySave() {
            UI.SaveSlot(Path, this);
        }

        public void Init(SaveUI ui, string path, bool isAuto) {
            UI = ui;
            Path = path;
            var preview = Store.ReadPreview(path);

            Auto.SetActive(isAuto);
            Action.SetActive(!isAuto);

            // The preview's Symbol and LeagueLevel index the sprite tables directly.
            Logo.sprite = LogoConfig.Symbol[preview.Symbol];
            Name.text = preview.Name;
            var comp = Config.GetCompetitionConfigByLevel(preview.LeagueLevel);
            LeagueIcon.sprite = Config.CompetitionLogo.Symbol[preview.LeagueLevel];
            LeagueName.SetBuildParam(new()
            {
                { "year", $"{preview.Year}" },
                { "league", comp.Name }
            });
            // set_diff uses a sign format: 5 gives "+5", -2 gives "-2" and 0 gives "+0".
            State.SetBuildParam(new()
            {
                { "rank", $"{preview.Rank}" },
                { "win", $"{preview.Win}" },
                { "lose", $"{preview.Lose}" },
                { "set_diff", $"{preview.SetDiff:+#;-#;+0}" }
            });
            Gold.text = $"{preview.Gold}";
            // Play time is split with integer division: 3725 seconds gives 1 hour and 125 / 60 = 2
            // minutes, and the leftover seconds are dropped.
            Playing.SetBuildParam(new()
            {
                { "hour", $"{preview.PlayTimeSecond / 3600}" },
                { "minute", $"{preview.PlayTimeSecond % 3600 / 60}" }
            });

            Overwrite.SetActive(!UI.IsDeleteState);
            Delete.SetActive(UI.IsDeleteState);
        }

        void LateUpdate() {
            if (Auto.activeSelf)
                return;
            
            // Keeps the overwrite and delete buttons in step when SaveUI toggles its mode while
            // slots are open.
            Overwrite.SetActive(!UI.IsDeleteState);
            Delete.SetActive(UI.IsDeleteState);
        }
    }
}
