/*
 * Fills the main screen header with the player's team, date, gold and current competition. Start
 * reads the team and today's data from Store.Global once, with the player's index for the team.
 * Gold is refreshed every frame. SetCompetition hides the competition panel when the team is in no
 * competition. Otherwise it shows the league rank and record, or a tournament placement key.
 */
using Syvovan;
using Syvovan.UI;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ver2 {
    public class MainHeader : MonoBehaviour {
        public Config Config;
        public Image TeamLogo;
        public Text TeamName;
        public I18nLabel State;
        public I18nLabel Date;
        public Text Gold;
        public Image LeagueLogo;
        public I18nLabel Competition;
        public GameObject CompetitionPanel;

        void Start() {
            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
            TeamLogo.sprite = team.Logo;
            TeamName.text = team.Name;
            SetCompetition();
            var today = Store.Global.Get<TodayData>(0);
            Date.SetBuildParam(
                new() {
                    {"year", $"{today.Time.Season}" },
                    {"month", today.Time.MonthStr },
                    {"week", $"{today.Time.Week}" }
                }
            );
        }

        void SetCompetition() {
            var today = Store.Global.Get<TodayData>(0);
            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
            var comp = team.Participating;
            if (comp == null) {
                CompetitionPanel.SetActive(false);
                return;
            }
            // The logo index is the larger of the competition's symbol and level.
            LeagueLogo.sprite = Config.CompetitionLogo.Symbol[Mathf.Max(comp.Info.Symbol, comp.Info.Level)];
            Competition.SetBuildParam(
                new() {
                    {"year", $"{today.Time.Season}" },
                    {"league", comp.Info.Name }
                }
            );
            if (comp is League league) {
                var result = league.GetMatchResult(team);
                // Setting the text to a key before SetBuildParam chooses which localized template
                // the parameters fill.
                State.text = "main_header.league";
                State.SetBuildParam(
                    new() {
                        {"rank", $"{league.GetRank(team)}" },
                        {"win", $"{result.Win}" },
                        {"lose", $"{result.Lose}" },
                        {"diff", $"{result.WinSet - result.LoseSet:+#;-#;+0}" }
                    }
                );

                return;
            }
            if (comp is Tournament tournament) {
                // The checks run from the best finish down, and the first match wins: winner,
                // runner-up, then TeamOrder entries 3, 2 and 1. Any other team gets worlds0.
                if (tournament.Winner == team) {
                    State.text = "main_header.worlds5";
                } else if (tournament.Second == team) {
                    State.text = "main_header.worlds4";
                } else if (tournament.TeamOrder[3].Contains(team)) {
                    State.text = "main_header.worlds3";
                } else if (tournament.TeamOrder[2].Contains(team)) {
                    State.text = "main_header.worlds2";
                } else if (tournament.TeamOrder[1].Contains(team)) {
                    State.text = "main_header.worlds1";
                } else {
                    State.text = "main_header.worlds0";
                }
            }
        }

        void Update() {
            // Gold is read from TodayData at the player's index and redrawn every frame, so
            // spending shows at once.
            var team = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            Gold.text = $"{team.Gold}";
        }
    }
}
