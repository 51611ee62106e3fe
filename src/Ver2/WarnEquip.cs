/*
 * Shows an equipment badge while any crafting job is done or any obtained items are waiting.
 * OnEnable checks once so the badge is right before the first Update.
 */
using Syvovan;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ver2 {
    public class WarnEquip : MonoBehaviour {
        public GameObject Warn;

        private void OnEnable() {
            Update();
        }

        public void Update() {
            var team = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            Warn.SetActive(
                team.Makings.Find((r) => r.State == MakingState.Done) != null
                || team.ItemGet.Count > 0
            );
        }
    }
}
