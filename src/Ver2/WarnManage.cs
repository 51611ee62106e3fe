/*
 * Shows the manage badge every frame while any athlete has unspent points or a pending new
 * champion. Points are summed over the whole roster.
 */
using Syvovan;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ver2 {
    public class WarnManage : MonoBehaviour {
        public GameObject Warn;
        public GameObject TargetWindow;
        private bool Opened;

        private void Update() {
            Opened = Opened || TargetWindow.activeInHierarchy;
            Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
            var point = team.Athletes.Sum((a) => a.RemainPoint);
            Warn.SetActive(
                point > 0 ||
                team.Athletes.Any((a) => a.NewChamp != null)
            );
        }
    }
}
