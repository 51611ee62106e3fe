/*
 * Builds the notification list for team 0 from today's data. It adds one slot for unchecked
 * recruits, one for finished equipment making, and one for the upcoming salary once the warning
 * day is reached. Each slot gets its localization keys and a staggered slide-in ordered by a
 * shared counter. The salary slot also gets a builder that refreshes the amount whenever the
 * salary changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Ver2 {
    public class NotificationHandler : MonoBehaviour {
        public GameObject NotiPrefab;

        public void Init() {

            var todayData = Store.Global.Get<TodayData>(0);

            // Each callback reads this captured counter and then increments it, so the first slot
            // built animates with index 0, the next with 1, and so on.
            int index = 0;


            if (todayData.Recruits.Any(r => r.NeedCheck)) {
                // The 0 is the data item handed to the callback, which ignores it.
                GetComponent<Syvovan.UI.GridContainer>().Add(NotiPrefab, (obj, data) => {
                    obj.GetComponent<NotificationSlot>().Title.text = "notification.recruit.title";
                    obj.GetComponent<NotificationSlot>().Contents.text = "notification.recruit.contents";
                    obj.GetComponent<NotificationSlot>().RunAni(index++);
                }, 0);
            }

            if (todayData.Makings.Find(r => r.State == MakingState.Done) != null) {
                GetComponent<Syvovan.UI.GridContainer>().Add(NotiPrefab, (obj, data) => {
                    obj.GetComponent<NotificationSlot>().Title.text = "notification.equipment.title";
                    obj.GetComponent<NotificationSlot>().Contents.text = "notification.equipment.contents";
                    obj.GetComponent<NotificationSlot>().RunAni(index++);
                }, 0);
            }


            TeamInfo team = Store.Global.Get<TeamInfo>(0);

            // The salary notice appears once today's day value is at or past the warning day.
            if (todayData.Time.Day >= todayData.WarnSalaryDay) {
                GetComponent<Syvovan.UI.GridContainer>().Add(NotiPrefab, (obj, data) => {
                    obj.GetComponent<NotificationSlot>().Title.text = "notification.salary.title";
                    obj.GetComponent<NotificationSlot>().Contents.text = "notification.salary.contents";
                    // Sets the amount at creation; the builder below keeps it current afterwards.
                    obj.GetComponent<NotificationSlot>().Contents.SetBuildParam(new Dictionary<string, string>() {
                        { "gold", team.NextSalary.ToString() }
                    });

                    // NotificationSlot.Update asks the detector each frame and rebuilds the gold
                    // parameter from team.NextSalary only when it reports a change.
                    obj.GetComponent<NotificationSlot>().Builder = new ParamBuilder() {
                        Detect = new NextSalaryChangeDetect(),
                        Builder = () => new Dictionary<string, string>() {
                            { "gold", team.NextSalary.ToString() }
                        }
                    };
                    obj.GetComponent<NotificationSlot>().RunAni(index++);
                }, 0);
            }
        }
    }
}
