/*
 * Fills one set's result row: the score, both team sides with their picks and bans, a crown on the
 * winner, and a round and set caption.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchResultSlot : MonoBehaviour
{
    public MatchResultTeamSide Blue;
    public MatchResultTeamSide Red;
    public Text Score;
    public Text Info;
    public GameObject BlueCrown;
    public GameObject RedCrown;

    public void Init(GameStat stat, TeamInfo focusTeam)
    {
        Score.text = $"{stat.BlueScore} : {stat.RedScore}";
        Blue.Init(stat.BlueTeam, stat.BlueBan, stat.BluePick, focusTeam == stat.BlueTeam);
        Red.Init(stat.RedTeam, stat.RedBan, stat.RedPick, focusTeam == stat.RedTeam);
        // If WinTeam is neither Blue nor Red, both crowns stay hidden.
        BlueCrown.SetActive(stat.WinTeam == TeamType.Blue);
        RedCrown.SetActive(stat.WinTeam == TeamType.Red);
        Info.text = $"Round {stat.Day}\nSET {stat.Set}";
    }
}
