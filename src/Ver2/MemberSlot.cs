/*
 * One row of the member list: it fills experience slots, potential stars, look and stats from an
 * athlete, and clicking it opens that athlete in the MemberDetail. Info and IsRemove look the
 * athlete up by ID on each access, so they follow the store rather than the object passed to Init.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class MemberSlot : MonoBehaviour
    {
        public HairConfig HairConfig;
        public GameConfig GameConfig;
        public GameObject StarSlot;
        public List<GameObject> Exps;
        public List<GameObject> Stars;
        public MemberLook Look;
        public I18nLabel Name;
        public Text Attack;
        public Text Defence;
        public Text Salary;
        public Text Age;
        public ConditionLabel Condition;

        public int ID;

        /// <summary>
        /// An athlete whose Team is null counts as removed.
        /// </summary>
        public bool IsRemove => Store.Global.Get<Athlete>(ID).Team == null;
        public Athlete Info => Store.Global.Get<Athlete>(ID);

        public void Init(MemberDetail detail, Athlete athlete)
        {
            ID = athlete.ID;

            var exps = athlete.GetExps();
            // Shows one Exps entry per experience and hides the rest; more experiences than
            // entries, or a Potential above Stars.Count, would index past the lists.
            for (int i = 0; i < exps.Count; i++)
            {
                Exps[i].SetActive(true);
                Exps[i].GetComponent<MemberChampSlot>().Init(athlete, exps[i], true);
            }
            for (int i = exps.Count; i < Exps.Count; i++)
            {
                Exps[i].SetActive(false);
            }

            for (int i = 0; i < athlete.Potential; i++)
                Stars[i].SetActive(true);
            for (int i = athlete.Potential; i < Stars.Count; i++)
                Stars[i].SetActive(false);

            Look.Init(athlete);
            Name.text = athlete.Name;
            Attack.text = athlete.Attack.ToString();
            Defence.text = athlete.Defence.ToString();
            Salary.text = athlete.NextSalary.ToString();
            Age.text = athlete.Age.ToString();
            Condition.Init(athlete.Condition);

            // Clearing first keeps a re-initialized row from opening several details per click.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(() => detail.Open(athlete));
        }
    }
}
