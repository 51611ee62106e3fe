/*
 * Fills one match line with both teams' logos and names and the final score, marking the winner's
 * score in the win colour and the player's team in yellow.
 */
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

public class MatchResultItem : MonoBehaviour
{
    public UILayoutConfig Layout;
    public Image BlueLogo, RedLogo;
    public Text BlueName, RedName;
    public Text Score;

    public void Init(MatchSchedule schedule)
    {
        InitTeam(BlueLogo, BlueName, schedule.BlueTeam);
        InitTeam(RedLogo, RedName, schedule.RedTeam);
        string highlight = ColorUtility.ToHtmlStringRGB(Layout.GetColor("RankWin"));
        // Rich text colours only the higher score, so 2:1 becomes "<color=#hex>2</color>:1"; a tie
        // gets no colour.
        if (schedule.BlueScore > schedule.RedScore)
            Score.text = $"<color=#{highlight}>{schedule.BlueScore}</color>:{schedule.RedScore}";
        else if (schedule.RedScore > schedule.BlueScore)
            Score.text = $"{schedule.BlueScore}:<color=#{highlight}>{schedule.RedScore}</color>";
        else
            Score.text = $"{schedule.BlueScore}:{schedule.RedScore}";
    }

    void InitTeam(Image logo, Text name, TeamInfo team)
    {
        logo.sprite = team.Logo;
        name.text = team.Name;
        // Other teams keep whatever name colour the prefab already has.
        if (team.ID == NetworkHandler.PlayerIndex)
            name.color = Layout.GetColor("MainSelectedYellow");
    }
}
