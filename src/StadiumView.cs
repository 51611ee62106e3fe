/*
 * In offline play only, shows Worlds when the player's team (ID 0) has a match on today's season
 * and day that is round 3 of a Tournament. When any network state other than None is active, it
 * returns early and leaves Worlds as it is.
 */
using UnityEngine;

public class StadiumView : MonoBehaviour
{
    public GameObject Worlds;

    private void Start()
    {
        var network_handler = GameObject.FindGameObjectWithTag("NetworkHandler").GetComponent<NetworkHandler>();
        if (network_handler.State != NetworkConnectState.None)
        {
            return;
        }

        var today = Store.Global.Get<TodayData>(0);
        var schedule = Store.Global.QuerySingle<MatchSchedule>((MatchSchedule s) => ((s.BlueTeam?.ID == 0 || s.RedTeam?.ID == 0) &&
            s.Date.Season == today.Time.Season && s.Date.Day == today.Time.Day));
        Worlds.SetActive(schedule?.Competition is Tournament && schedule?.Round == 3);
    }
}
