/*
 * Drives one roster row, which shows a lobby member, a bot, or the empty slot. LobbyTeamContainer
 * calls UpdateData or UpdateBot on the row every frame. These set the name, logo, colours and
 * which ready, kick, change and invite controls are visible, and they copy the shown name, team,
 * hair and coach name into public fields. Button handlers go back to the container, or to the
 * popup stored by UpdateData. KickMember acts on whichever member or bot state was set last.
 */
using UnityEngine;
using UI = UnityEngine.UI;
using Steamworks;

using Syvovan;
using Syvovan.UI;

public class LobbyTeamInfo : MonoBehaviour
{
    public UILayoutConfig LayoutConfig;
    public HairConfig HairConfig;
    public UI.Text SteamID;
    public UI.Text TeamName;
    public UI.Image TeamLogo;
    public GameObject KickButton;
    public GameObject Ready;
    public GameObject ReadyLabel;
    public GameObject ChangeButton;
    public GameObject InviteButton;

    /// <summary>
    /// Set only by UpdateBot and UpdateEmpty, so Invite, AddBot and the bot kick need one of those
    /// calls first.
    /// </summary>
    private LobbyTeamContainer Container;

    // For Human Team
    private Steamworks.Data.Lobby Lobby;
    private Friend Member;

    // For Bot team
    private bool IsBot = false;
    private int BotID;

    public string SteamIDValue;
    public string TeamNameValue;
    public int Hair;
    public string CoachName;
    public CustomLogoData Logo;

    private TeamSelectPopup SelectPopup;

    public void Invite()
    {
        Container.InviteFriend();
    }

    public void AddBot()
    {
        Container.AddBot();
    }

    public void UpdateData(TeamSelectPopup selectPopup, Steamworks.Data.Lobby lobby, Friend member)
    {
        var encodeImage = lobby.GetMemberData(member, "TeamSymbol"); // NotTranslate
        // Until the member publishes a TeamSymbol, the row keeps whatever it showed before.
        if (encodeImage == "")
        {
            return;
        }

        // TeamSymbol holds Base64 image bytes. They are decoded into this row's own Logo, which is
        // then passed on as the logo argument.
        Logo.UpdateTexture(System.Convert.FromBase64String(encodeImage));

        var teamData = lobby.GetMemberData(member, "TeamName"); // NotTranslate
        UpdateData(selectPopup, lobby, member, Logo, teamData);
    }

    public void UpdateData(TeamSelectPopup selectPopup, Steamworks.Data.Lobby lobby, Friend member, CustomLogoData logo, string id)
    {
        SelectPopup = selectPopup;
        IsBot = false;
        Lobby = lobby;
        Member = member;

        var count = lobby.GetData("RunCount"); // NotTranslate
        // A member counts as ready only when their IsReady value equals the lobby's RunCount. A
        // flag left over from an earlier run no longer matches, and the host never shows as ready.
        Ready.SetActive(member.Id != lobby.Owner.Id && lobby.GetMemberData(member, "IsReady") == count); // NotTranslate
        ReadyLabel.SetActive(Ready.activeSelf);
        TeamLogo.gameObject.SetActive(true);
        InviteButton.SetActive(false);
        if (member.Id == SteamClient.SteamId)
        {
            SteamID.color = LayoutConfig.GetColor("MainSelectedYellow");
        }
        else
        {
            SteamID.color = LayoutConfig.GetColor("White");
        }
        // Only the host sees kick, and never on their own row.
        KickButton.SetActive(member.Id != SteamClient.SteamId && lobby.Owner.Id == SteamClient.SteamId);

        // Changing team is offered only in a loaded league, only on the local player's own row,
        // and only while the member count differs from MaxMembers.
        ChangeButton.SetActive(lobby.GetData("IsNewGame") == "False"
                            && member.Id == SteamClient.SteamId
                            && lobby.MemberCount != lobby.MaxMembers); // NotTranslate

        if (lobby.Owner.Id == member.Id)
        {
            SteamID.text = "[Host] " + member.Name; // NotTranslate
        }
        else
        {
            SteamID.text = member.Name;
        }

        TeamName.text = id;

        Logo.UpdateTexture(logo.RawData);
        TeamLogo.sprite = Logo.Logo;

        SteamIDValue = SteamID.text;
        TeamNameValue = TeamName.text;

        // When CoachHair does not parse, Hair keeps its previous value.
        if (int.TryParse(lobby.GetMemberData(member, "CoachHair"), out var hair)) // NotTranslate
        {
            Hair = hair;
        }

        CoachName = lobby.GetMemberData(member, "CoachName"); // NotTranslate
    }

    public void ChangeTeam()
    {
        // Uses the popup from the last UpdateData call, so it needs that call to have run.
        SelectPopup.Open();
    }

    public void UpdateEmpty(LobbyTeamContainer container)
    {
        Container = container;
    }

    public void UpdateBot(LobbyTeamContainer container, int index, Sprite logo, string id)
    {
        Container = container;
        IsBot = true;
        BotID = index;

        Ready.SetActive(false);
        ReadyLabel.SetActive(false);
        TeamLogo.gameObject.SetActive(true);

        SteamID.color = LayoutConfig.GetColor("Property");

        // Bots can be kicked by the host except in a loaded league, where bot rows stand for saved
        // teams.
        KickButton.SetActive(NetworkHandler.Instance.IsLobbyOwner 
        && NetworkHandler.Instance.NowLobby.GetData("IsNewGame") != "False"); // NotTranslate

        ChangeButton.SetActive(false);

        // In a loaded league the host sees invite on a bot row instead of kick.
        InviteButton.SetActive(
            NetworkHandler.Instance.NowLobby.GetData("IsNewGame") == "False" 
            && NetworkHandler.Instance.IsLobbyOwner); // NotTranslate

        SteamID.text = $"TFM Bot{index}"; // NotTranslate
        TeamName.text = id;
        TeamLogo.sprite = logo;

        Logo.UpdateTexture(logo);

        SteamIDValue = SteamID.text;
        TeamNameValue = TeamName.text;

        // A fresh random hair index is drawn on every call.
        Hair = ListExt.RandomSelectIndex(HairConfig.Hairs, default(UnityRandom));
        CoachName = $"Coach Bot{index}"; // NotTranslate
    }

    public void UpdateBot(LobbyTeamContainer container, int index, CustomLogoData logo, string id)
    {
        Container = container;
        IsBot = true;
        BotID = index;

        Ready.SetActive(false);
        ReadyLabel.SetActive(false);
        TeamLogo.gameObject.SetActive(true);

        SteamID.color = LayoutConfig.GetColor("Property");
        KickButton.SetActive(NetworkHandler.Instance.IsLobbyOwner 
        && NetworkHandler.Instance.NowLobby.GetData("IsNewGame") != "False"); // NotTranslate
        ChangeButton.SetActive(false);
        // Unlike the Sprite overload, this shows invite to every client in a loaded league, not
        // only to the host.
        InviteButton.SetActive(NetworkHandler.Instance.NowLobby.GetData("IsNewGame") == "False"); // NotTranslate

        SteamID.text = $"TFM Bot{index}"; // NotTranslate
        TeamName.text = id;

        Logo.UpdateTexture(logo.RawData);
        TeamLogo.sprite = Logo.Logo;

        SteamIDValue = SteamID.text;
        TeamNameValue = TeamName.text;

        Hair = ListExt.RandomSelectIndex(HairConfig.Hairs, default(UnityRandom));
        CoachName = $"Coach Bot{index}"; // NotTranslate
    }

    public void KickMember()
    {
        // if not coach, kick bot
        if (IsBot)
        {
            // The container drops the id from BotID and deletes its Symbol and Name keys.
            Container.RemoveBot(BotID);
            return;
        }

        // if not host, return.
        if (Lobby.Owner.Id != SteamClient.SteamId)
        {
            return;
        }

        // if member is host, return.
        if (Lobby.Owner.Id == Member.Id)
        {
            return;
        }

        // The kick is sent as a lobby chat command that carries the member's 64-bit Steam id.
        Lobby.SendChatString($"/kick {Member.Id.Value}"); // NotTranslate
    }
}
