/*
 * Unlocks a menu entry once the first season reaches day Day, and shows its warning badge only on
 * that exact day until the player opens TargetWindow. Warn's parent is the unlock gate and Warn is
 * the badge under it. OnEnable sets the gate. When GamePlusData exists, everything stays unlocked
 * and the badge stays hidden.
 */
using UnityEngine;

namespace Ver2 {
    public class ActiveByDay : MonoBehaviour {
        public int Day;
        public GameObject Warn;
        public GameObject TargetWindow;
        public bool Opened = false;

        public void OnEnable() {
            var plus = Store.Global.Get<GamePlusData>(0);
            // The gate opens in a later season, on or after day Day, or with GamePlusData. For
            // example, with Day 3 it stays hidden on days 1 and 2 of the first season.
            Warn.transform.parent.gameObject.SetActive(
                Store.Global.Get<TodayData>(0).Time.Season != TodayData.FirstSeason ||
                Store.Global.Get<TodayData>(0).Time.Day >= Day ||
                plus != null
            );
            if (plus != null) {
                Opened = true;
                Warn.SetActive(false);
            } else {
                // Run the badge check at once so the badge is correct on the first visible frame.
                Update();
            }
        }

        private void Update() {
            if (Store.Global.Get<GamePlusData>(0) != null) {
                return;
            }
            // Opened latches: once TargetWindow has been active, the badge stays off even after
            // the window closes.
            Opened = Opened || TargetWindow.activeInHierarchy;
            if (
                Warn && 
                Store.Global.Get<TodayData>(0).Time.Season == TodayData.FirstSeason &&
                Store.Global.Get<TodayData>(0).Time.Day == Day) {
                Warn.SetActive(!Opened);
            }
        }
    }
}
