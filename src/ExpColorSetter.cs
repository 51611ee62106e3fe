using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Frames a champion-experience slot (Ver2.MemberChampSlot) in the team's colour while its
/// champion is the selected one.
/// </summary>
public class ExpColorSetter : MonoBehaviour
{
    public UILayoutConfig Layout;
    public Image Frame;

    TeamType Team;

    public void Init(TeamType team, Athlete athlete, string selected)
    {
        Team = team;
        Select(selected);
    }

    public void Select(string champ)
    {
        var selected = champ != null && champ == GetComponent<Ver2.MemberChampSlot>().Champ;
        if (!selected)
            Frame.color = Layout.GetColor("White");
        else
            Frame.color = Layout.GetColor(Team == TeamType.Blue ? "BlueTeamLight" : "RedTeamLight");
    }
}
