/*
 * One row of the contract list: it shows an athlete's brief and next salary, plus Ok and Cancel
 * toggles whose look follows the owning ContractNewsContents' Ok and Cancel sets. Clicks go to the
 * owner, which updates the sets and calls UpdateButtonState on every row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

namespace Ver2
{
    public class ContractSlot : MonoBehaviour
    {
        public UILayoutConfig Layout;
        public Text Cost;
        public Button OkButton;
        public Button CancelButton;
        public Text OkText;
        public GameObject OkSelected;
        public GameObject OkNormal;
        public Text CancelText;
        public GameObject CancelSelected;
        public GameObject CancelNormal;

        ContractNewsContents Contract;
        int ID;
        [NonSerialized]
        ContractNews News;

        public void Init(ContractNewsContents contract, Athlete athlete, ContractNews news)
        {
            ID = athlete.ID;
            Contract = contract;
            News = news;
            GetComponent<AthleteBrief>().Init(athlete);
            Cost.text = athlete.NextSalary.ToString();
            UpdateButtonState();
        }

        /// <summary>
        /// Each button shows its selected look only when the ID is in its set; an undecided athlete
        /// shows both buttons normal.
        /// </summary>
        public void UpdateButtonState()
        {
            SetButtonState(OkNormal, OkSelected, OkText, News.Ok.Contains(ID));
            SetButtonState(CancelNormal, CancelSelected, CancelText, News.Cancel.Contains(ID));

        }

        /// <summary>
        /// When focus is true this shows the selected graphic in the Header color, otherwise the
        /// normal graphic in White.
        /// </summary>
        void SetButtonState(GameObject normal, GameObject selected, Text text, bool focus)
        {
            normal.SetActive(!focus);
            selected.SetActive(focus);
            if (focus)
            {
                text.color = Layout.GetColor("Header");
            }
            else
            {
                text.color = Layout.GetColor("White");
            }
        }

        public void OkClick()
        {
            Contract.Ok(ID);
        }

        public void CancelClick()
        {
            Contract.Cancel(ID);
        }
    }
}
