/*
 * Fills one stat ranking row: rank, localized name with the team name appended in size-6 rich
 * text, value, hair sprite by index and team logo. It then tints every active child Text by
 * whether the team's ID is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatRankSlot : MonoBehaviour
{
    public HairConfig HairConfig;
    public Text Rank;
    public Text Name;
    public Text Value;
    public Image Hair;
    public Image Logo;

    public Color NormalColor;
    public Color MyTeamColor;

    public void Init(int rank, string name, string value, int hair, TeamInfo team)
    {
        Rank.text = rank.ToString();
        Name.text = I18n.Info.Table.Get(name) + "<size=6>(" + team.Name + ")</size>";
        Value.text = value;
        Hair.sprite = HairConfig.Hairs[hair];
        Logo.sprite = team.Logo;

        foreach (var text in GetComponentsInChildren<Text>())
        {
            if (team.ID == 0)
                text.color = MyTeamColor;
            else
                text.color = NormalColor;
        }
    }
}
