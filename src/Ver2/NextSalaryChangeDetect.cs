/*
 * Watches team 0's next salary. It stores the last seen value and returns true once per change,
 * taking the new value as its baseline, so later calls return false until the salary changes
 * again.
 */
using UnityEngine;

namespace Ver2 {
    public class NextSalaryChangeDetect : IChangeDetect {
        private int PreSalary;

        public NextSalaryChangeDetect() {
            PreSalary = Store.Global.Get<TeamInfo>(0).NextSalary;
        }

        public bool IsChanged() {
            if(Store.Global.Get<TeamInfo>(0).NextSalary == PreSalary) {
                return false;
            }

            PreSalary = Store.Global.Get<TeamInfo>(0).NextSalary;
            return true;
        }
    }
}
