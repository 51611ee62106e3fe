/*
 * Shows the news badge while any news item still needs confirming. It is checked on enable and
 * every frame.
 */
using Syvovan;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ver2 {
    public class WarnNews : MonoBehaviour {
        public GameObject Warn;

        private void OnEnable() {
            Update();
        }

        public void Update() {
            Warn.SetActive(
                Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).NewsAll.Count((n) => n.NeedConfirm) > 0
            );
        }
    }
}
