/*
 * One selectable team row in practice news. It shows the team's logo, name, attack and defence,
 * and forwards clicks to the owning contents' Toggle. Each frame it shows its selection marker
 * when the contents' current choice is this team.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2 {
    public class PracticeNewsSlot : MonoBehaviour {
        private PracticeNewsContents Contents;

        [NonSerialized]
        private TeamInfo Info;

        public Image Logo;
        public Text Name;
        public Text Attack;
        public Text Defence;

        public GameObject Selected;

        public TeamInfo GetInfo() {
            return Info;
        }

        public void Init(PracticeNewsContents contents, TeamInfo info) {
            Contents = contents;
            Info = info;
            Logo.sprite = info.Logo;
            Name.text = info.Name;
            Attack.text = string.Format("{0}", info.Attack);
            Defence.text = string.Format("{0}", info.Defence);
        }

        public void Update() {
            // Compares by reference, so the marker tracks the exact TeamInfo passed to Init.
            Selected.SetActive(Contents.GetSelected() == Info);
        }

        public void Click() {
            Contents.Toggle(Info);
        }
    }
}
