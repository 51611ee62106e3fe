/*
 * Fills one league table row from a team's MatchResult, then tints every active child Text with
 * MyTeamColor when the team's ID is 0, otherwise NormalColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueTeamSlot : MonoBehaviour
{
    public Text Rank;
    public Text TeamName;
    public Text Match;
    public Text Win;
    public Text Lose;
    public Text SetDiff;
    public Text Kill;
    public Text Death;

    public Color MyTeamColor;
    public Color NormalColor;

    public void Init(int rank, MatchResult result, TeamInfo team)
    {
        Rank.text = rank.ToString();
        TeamName.text = team.Name;
        // Matches played are wins plus losses; SetDiff is won sets minus lost sets, so 5 and 7
        // give -2.
        Match.text = (result.Win + result.Lose).ToString();
        Win.text = result.Win.ToString();
        Lose.text = result.Lose.ToString();
        SetDiff.text = (result.WinSet - result.LoseSet).ToString();
        Kill.text = result.Kill.ToString();
        Death.text = result.Death.ToString();

        foreach (var text in GetComponentsInChildren<Text>())
        {
            if (team.ID == 0)
                text.color = MyTeamColor;
            else
                text.color = NormalColor;
        }
    }
}
