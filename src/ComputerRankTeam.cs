/*
 * Shows a team's name and shows MyTeam only when its ID is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComputerRankTeam : MonoBehaviour
{
    public Text Name;
    public GameObject MyTeam;

    public void Init(TeamInfo team)
    {
        MyTeam.SetActive(team.ID == 0);
        Name.text = team.Name;
    }
}
