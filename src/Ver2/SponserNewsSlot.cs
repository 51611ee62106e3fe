/*
 * One sponsor row. It shows the sponsor's logo and name and toggles the sponsor in the owning
 * contents' selection on click. Each frame it shows its marker while the contents' Selected list
 * holds this sponsor.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2 {
    public class SponserNewsSlot : MonoBehaviour {
        private SponserNewsContents Contents;

        private TFM.Sponser Info;

        public SponserConfig SponserConfig;

        public Image Logo;
        public I18nLabel Name;

        public GameObject Selected;

        /// <summary>
        /// SponserNewsContents.Update reads this to show details for the focused slot.
        /// </summary>
        public TFM.Sponser GetInfo() {
            return Info;
        }

        public void Init(SponserNewsContents contents, TFM.Sponser info) {
            Contents = contents;
            Info = info;
            Logo.sprite = SponserConfig.GetLogo(info.Key);
            Name.text = info.Name;
        }

        public void Update() {
            // The marker follows the shared Selected list, so it updates after any toggle or
            // re-init.
            Selected.SetActive(Contents.Selected.Contains(Info));
        }

        public void Click() {
            Contents.Toggle(Info);
        }
    }
}
