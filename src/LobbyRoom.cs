/*
 * Shows one entry in the lobby browser list, filling its title, host, member count and mode label
 * from the Steam lobby's metadata. Each frame it asks the owning LobbyList whether this lobby is
 * selected, and Select hands the lobby back to that list.
 */
using UnityEngine;
using UI = UnityEngine.UI;
using Steamworks;

using Syvovan;

public class LobbyRoom : MonoBehaviour
{
    public UI.Text Title;
    public UI.Text Host;
    public I18nLabel Mode;
    public UI.Text Count;
    private LobbyList List;
    private Steamworks.Data.Lobby Data;

    public void Init(LobbyList list, Steamworks.Data.Lobby lobby)
    {
        List = list;
        Data = lobby;
        Title.text = lobby.GetData("Title"); // NotTranslate
        Host.text = lobby.Owner.Name;
        Count.text = string.Format("{0}/{1}", lobby.MemberCount, lobby.MaxMembers);
        // A SingleMatch lobby is labelled by its AthleteType, where anything other than Draft
        // counts as equal. Any other GameType is labelled by whether IsNewGame is exactly "True".
        if (lobby.GetData("GameType") == "SingleMatch") // NotTranslate
        {
            if (lobby.GetData("AthleteType") == "Draft") // NotTranslate
            {
                Mode.text = "multiplayer.lobby.mode.draft";
            }
            else
            {
                Mode.text = "multiplayer.lobby.mode.equal";
            }
        }
        else
        {
            if (lobby.GetData("IsNewGame") == "True")
            {
                Mode.text = "multiplayer.lobby.mode.league_new";
            }
            else
            {
                Mode.text = "multiplayer.lobby.mode.league_save";
            }
        }
    }

    private void Update()
    {
        // The hover highlight is recomputed every frame, so it follows selection changes made
        // through other rows.
        GetComponent<UIHover>().Focused = List.IsSelectedLobby(Data);
    }

    public void Select()
    {
        List.Select(Data);
    }
}
