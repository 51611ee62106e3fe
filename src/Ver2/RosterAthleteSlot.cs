/*
 * An athlete row in the roster screen. It shows the athlete's brief, reports clicks to the roster
 * by athlete ID, and shows focus on itself and on every experience slot of the brief.
 */
using UnityEngine;

namespace Ver2 {
    public class RosterAthleteSlot : MonoBehaviour {
        public GameObject Focused;

        private RosterContents Roster;

        /// <summary>
        /// Only the ID is kept, because the roster toggles first-team membership by ID.
        /// </summary>
        private int ID;

        public void Init(RosterContents roster, Athlete athlete, bool state) {
            ID = athlete.ID;
            Roster = roster;
            GetComponent<AthleteBrief>().Init(athlete);
            SetState(state);
        }

        public void Click() {
            Roster.Toggle(ID);
        }

        public void SetState(bool isFocus) {
            Focused.SetActive(isFocus);

            foreach(GameObject exp in GetComponent<AthleteBrief>().ExpSlots) {
                exp.GetComponent<UIHover>().Focused = isFocus;
            }
        }
    }
}
