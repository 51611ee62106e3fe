/*
 * Defines the packet a player sends to ask the lobby owner for a different team, and the slot view
 * that shows one team in the selection popup. A slot is set up either as a human-controlled team
 * or as a bot team. Only the bot view turns on the change control that sends that request.
 */
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

[System.Serializable]
public class SelectTeamPacket : TFMPacket
{
    /// <summary>
    /// ID of the requested team, taken from TeamInfo.ID.
    /// </summary>
    public int Team;
}

public class TeamSelectSlot : MonoBehaviour
{
    public UILayoutConfig LayoutConfig;
    public Image Logo;
    public Text Name;
    public Text Attack;
    public Text Defence;
    public Text Player;
    public GameObject BigView;
    public GameObject SmallView;
    public GameObject SmallChange;
    private LeagueLobby Handler;
    /// <summary>
    /// Set by Init or InitBot; ViewMember and ChangeTeam rely on these fields, so one of those
    /// methods must run first.
    /// </summary>
    private int TeamID;
    private AthleteInfoPopup Info;

    public void Init(LeagueLobby handler, AthleteInfoPopup info, TeamInfo t, ulong steamID)
    {
        Handler = handler;
        Info = info;
        TeamID = t.ID;
        Logo.sprite = t.Logo;
        Name.text = t.Name;

        Attack.text = string.Format("{0}", t.Attack);
        Defence.text = string.Format("{0}", t.Defence);

        BigView.SetActive(true);
        SmallView.SetActive(false);
        SmallChange.SetActive(false);

        // This user's own team is highlighted in yellow; other players' teams are white.
        if (steamID == Steamworks.SteamClient.SteamId)
            Player.color = LayoutConfig.GetColor("MainSelectedYellow");
        else
            Player.color = LayoutConfig.GetColor("White");

        // Shows the Steam name of the player controlling the team.
        Player.text = new Steamworks.Friend(steamID).Name;
    }

    public void InitBot(LeagueLobby handler, AthleteInfoPopup info, TeamInfo t, int index)
    {
        TeamID = t.ID;
        Handler = handler;
        Info = info;
        Logo.sprite = t.Logo;
        Name.text = t.Name;

        Attack.text = string.Format("{0}", t.Attack);
        Defence.text = string.Format("{0}", t.Defence);

        BigView.SetActive(false);
        SmallView.SetActive(true);
        SmallChange.SetActive(true);

        Player.color = LayoutConfig.GetColor("Property");
        // The bot label uses the index that the popup counts up from 1.
        Player.text = string.Format("Bot {0}", index);
    }

    public void ViewMember()
    {
        Info.Open(TeamID);
    }

    /// <summary>
    /// Sends the request to the lobby owner, not to the team's player, naming this slot's team.
    /// </summary>
    public void ChangeTeam()
    {
        Handler.SendPacket(NetworkHandler.Instance.NowLobby.Owner.Id, new SelectTeamPacket()
        {
            Team = TeamID
        });
    }
}
