/*
 * Fills one row of the league standings: rank, team logo and name, win and loss counts with set
 * difference, kills and deaths, and a status key chosen from the rank and the league's playoff
 * size. It then tints the row for the team whose ID equals NetworkHandler.PlayerIndex.
 */
using Syvovan.UI;
using Steamworks.Data;
using System.Collections.Generic;
using System.Security.Policy;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2 {
    public class  LeagueRankSlot : MonoBehaviour {
        public UILayoutConfig Layout;
        public Text Rank;
        public Image Logo;
        public Text Name;
        public I18nLabel Record;
        public Text Kill;
        public Text Death;
        public I18nLabel State;

        public void Init(int r, MatchResult data, TeamInfo team) {
            Rank.text = r.ToString();
            Logo.sprite = team.Logo;
            Name.text = team.Name;
            // The set difference always carries a sign: 7 won and 4 lost sets give "+3", 3 and 5
            // give "-2", and equal counts give "+0".
            Record.SetBuildParam(new Dictionary<string, string>() {
                {"win", data.Win.ToString() },
                {"lose", data.Lose.ToString() },
                {"diff", string.Format("{0:+#;-#;+0}", data.WinSet - data.LoseSet) },
            });
            Kill.text = data.Kill.ToString();
            Death.text = data.Death.ToString();
            League level = team.Participating as League;
            State.text = GetState(r, team);

            // GetComponentsInChildren without arguments skips inactive objects, so only the Text
            // components active at this point are tinted.
            foreach(var text in GetComponentsInChildren<Text>()) {
                if(team.ID == NetworkHandler.PlayerIndex) {
                    text.color = Layout.GetColor("MainSelectedYellow");
                }
            }
        }

        /// <summary>
        /// Maps a 1-based rank to a status key by PlayoffTeams. With 5: rank 1 is final, 2
        /// semi-final, 3 playoff1, 4 to 5 playoff2 and 6 to 8 normal; 9 and below is down unless in
        /// game, where it stays normal. With 4: ranks 3 and 4 are playoff. With 3: ranks 2 and 3
        /// are semi-final. Any other count: the top two are final and the rest normal.
        /// </summary>
        private string GetState(int r, TeamInfo team) {
            League level = team.Participating as League;
            if (level.PlayoffTeams == 5) {
                if (r == 1) {
                    return "ranking.state.final";
                } else if (r == 2) {
                    return "ranking.state.semi_final";
                } else if (r == 3) {
                    return "ranking.state.playoff1";
                } else if (r <= 5) {
                    return "ranking.state.playoff2";
                } else if (r <= 8 || NetworkHandler.Instance.State.IsInGame()) {
                    return "ranking.state.normal";
                } else {
                    return "ranking.state.down";
                }
            } else if (level.PlayoffTeams == 4) {
                if (r == 1) {
                    return "ranking.state.final";
                } else if (r == 2) {
                    return "ranking.state.semi_final";
                } else if (r <= 4) {
                    return "ranking.state.playoff";
                } else {
                    return "ranking.state.normal";
                }
            } else if(level.PlayoffTeams == 3) {
                if (r == 1) {
                    return "ranking.state.final";
                } else if (r <= 3) {
                    return "ranking.state.semi_final";
                } else {
                    return "ranking.state.normal";
                }
            } else if (r <= 2) {
                return "ranking.state.final";
            } else {
                return "ranking.state.normal";
            }
        }
    }
}
