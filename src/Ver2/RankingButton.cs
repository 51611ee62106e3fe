/*
 * Opens the ranking popup only when the local player's team is in a League and no Tournament
 * exists for the current season; otherwise it opens the worlds popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

namespace Ver2 {
    public class RankingButton : MonoBehaviour {
        public PopupWindow Ranking;
        public PopupWindow Worlds;
        public void Click() {
            var game = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Participating as League;
            var nowSeason = Store.Global.Get<TodayData>(0).Time.Season;
            var tournament = Store.Global.QuerySingle<Competition>(t => t is Tournament && t.Season == nowSeason) as Tournament;
            // The "as" cast gives null when the team plays no League (or none at all), which also
            // opens worlds.
            if (game == null || tournament != null) {
                Worlds.Open();
                return;
            }
            Ranking.Open();
        }
    }
}
