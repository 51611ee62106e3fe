/*
 * Fills one row of a personal leaderboard with an athlete's rank, look, name, team logo and team
 * name, plus a stat line chosen by the caller. It tints four text labels when the athlete's team
 * ID equals NetworkHandler.PlayerIndex.
 */
using Syvovan.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2 {
    public class PersonalRankSlot : MonoBehaviour {
        public UILayoutConfig Layout;
        public Text Rank;
        public MemberLook Look;
        public I18nLabel Name;
        public Image TeamLogo;
        public Text TeamName;
        public I18nLabel Value;
        public void Init(Athlete athlete, int rank, string key, int value) {
            Rank.text = string.Format("{0}", rank);
            Look.Init(athlete);
            Name.text = athlete.Name;
            TeamLogo.sprite = athlete.Team.Logo;
            TeamName.text = athlete.Team.Name;
            // The key picks the label text: "kill" gives "ranking.personal.kill", and the number
            // goes in as the "value" parameter.
            Value.text = "ranking.personal." + key;
            Value.SetBuildParam(new Dictionary<string, string>() {
                {"value", string.Format("{0}", value) },
            });
            if (athlete.Team.ID == NetworkHandler.PlayerIndex) {
                Rank.color = Layout.GetColor("MainSelectedYellow");
                Name.color = Layout.GetColor("MainSelectedYellow");
                TeamName.color = Layout.GetColor("MainSelectedYellow");
                Value.color = Layout.GetColor("MainSelectedYellow");
            }
        }
    }
}
