/*
 * Each frame, shows Warn while any of the local player's recruits still needs checking.
 */
using System.Linq;
using UnityEngine;

public class WarnRecruit : MonoBehaviour {
    public GameObject Warn;

    private void Update() {
        Warn.SetActive(Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Recruits.Any(r => r.NeedCheck));
    }
}
