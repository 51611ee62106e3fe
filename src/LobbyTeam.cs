/*
 * Builds the team roster of a Steam lobby and keeps it in step, for new games and for loaded
 * leagues. Join and leave events are handled only on the lobby owner, which claims a team for each
 * member. BotID and Matching are written to lobby data as JSON, and non-owners read them back each
 * frame. Update runs every frame and picks the new-game or load-game layout from the lobby's
 * GameType and IsNewGame data. It then rewrites every LobbyTeamInfo row, growing or trimming the
 * row list to fit.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;
using UI = UnityEngine.UI;
using ZeroFormatter;
using Newtonsoft.Json;
using Steamworks.Data;
using Steamworks;

using Syvovan;


[System.Serializable]
public class TeamMatchingData
{
    /// <summary>
    /// Maps a team key to the 64-bit Steam id of the member holding it, so each team has at most
    /// one member; the whole object travels as the lobby's Matching JSON.
    /// </summary>
    public Dictionary<int, ulong> Matching = new Dictionary<int, ulong>();
}

public class LobbyTeamContainer : MonoBehaviour
{
    public TeamLogoConfig LogoConfig;
    public Transform Container;
    public GameObject TeamInfoPrefab;
    public GameObject EmptyPrefab;

    public List<GameObject> Teams = new List<GameObject>();
    public List<int> BotID;
    public TeamMatchingData Matching;

    public TeamSelectPopup SelectPopup;
    public GameObject Loading;
    private GameObject EmptyInstance;
    /// <summary>
    /// For a new game the roster is humans plus bots, e.g. 3 members and 2 bots give 5; when
    /// IsNewGame is exactly "False" it is the number of stored teams. Any other IsNewGame value,
    /// including an empty one, counts as new.
    /// </summary>
    public int TotalCount
    {
        get
        {
            return NetworkHandler.Instance.NowLobby.GetData("IsNewGame") != "False" 
                ? BotID.Count + NetworkHandler.Instance.NowLobby.MemberCount 
                : Store.Global.Count<TeamInfo>();
        }
    }

    /// <summary>
    /// Returns null for a team nobody holds, so callers can tell bot teams from human ones.
    /// </summary>
    public ulong? GetMatching(int id)
    {
        if (Matching.Matching.ContainsKey(id))
        {
            return Matching.Matching[id];
        }

        return null;
    }

    private void Start()
    {
        var networkHandler = NetworkHandler.Instance;
        networkHandler.NowLobby.SetData("BotID", JsonConvert.SerializeObject(BotID)); // NotTranslate
        networkHandler.NowLobby.SetData("Matching", JsonConvert.SerializeObject(Matching)); // NotTranslate

        SteamMatchmaking.OnLobbyMemberJoined += OnLobbyMemberJoined;
        SteamMatchmaking.OnLobbyMemberLeave += OnLobbyMemberLeave;

        // Start publishes the current BotID and Matching before any rows are built, so readers
        // find both keys present.
        if (networkHandler.IsLobbyOwner)
        {
            // The host never gets a join event for itself, nor for a member already in the room when it comes
            // back from a 1-v-1 match, so their teams are claimed here.
            foreach (var member in networkHandler.NowLobby.Members)
            {
                SetTeam(member);
            }
        }
    }

    private void OnLobbyMemberLeave(Lobby lobby, Friend member)
    {
        if (!NetworkHandler.Instance.IsLobbyOwner)
        {
            return;
        }

        // Assumes the leaving member holds an entry; Enumerable.First throws when none matches.
        var key = Matching.Matching.First(kvp => kvp.Value == member.Id.Value).Key;
        Matching.Matching.Remove(key);
        NetworkHandler.Instance.NowLobby.SetData("Matching", JsonConvert.SerializeObject(Matching)); // NotTranslate
    }

    private void OnDestroy()
    {
        SteamMatchmaking.OnLobbyMemberJoined -= OnLobbyMemberJoined;
        SteamMatchmaking.OnLobbyMemberLeave -= OnLobbyMemberLeave;
    }

    private void OnLobbyMemberJoined(Lobby lobby, Friend friend)
    {
        if (!NetworkHandler.Instance.IsLobbyOwner)
        {
            return;
        }

        SetTeam(friend);
    }

    public void ChangeTeam(SteamId id, int team)
    {
        // A team that is already held is left alone, so two members never end up sharing one.
        if (Matching.Matching.ContainsKey(team))
        {
            return;
        }

        // Moving is a remove followed by an add, so the member keeps exactly one entry.
        var key = Matching.Matching.First(kvp => kvp.Value == id.Value).Key;
        Matching.Matching.Remove(key);
        Matching.Matching.Add(team, id.Value);
        NetworkHandler.Instance.NowLobby.SetData("Matching", JsonConvert.SerializeObject(Matching)); // NotTranslate
    }

    /// <summary>
    /// Prefers the team whose LastPlayer is this member, if it is still free. Otherwise it takes
    /// the lowest free key below TotalCount: with keys 0 and 1 held, the member gets 2. When
    /// nothing is free, no entry is added, but Matching is still republished.
    /// </summary>
    private void SetTeam(Friend friend)
    {
        var team = Store.Global.QuerySingle<TeamInfo>(t => t.LastPlayer == friend.Id);
        if (team != null && !Matching.Matching.ContainsKey(team.ID))
        {
            Matching.Matching.Add(team.ID, friend.Id.Value);
        }
        else
        {
            for (var i = 0; i < TotalCount; i++)
            {
                if (!Matching.Matching.ContainsKey(i))
                {
                    Matching.Matching.Add(i, friend.Id.Value);
                    break;
                }
            }
        }

        NetworkHandler.Instance.NowLobby.SetData("Matching", JsonConvert.SerializeObject(Matching)); // NotTranslate
    }

    public void InviteFriend()
    {
        var networkHandler = NetworkHandler.Instance;
        if (!networkHandler.InLobby)
        {
            return;
        }

        SteamFriends.OpenGameInviteOverlay(networkHandler.NowLobby.Id);
    }

    private void AddInfo()
    {
        var instance = Instantiate(TeamInfoPrefab);
        Teams.Add(instance);
        instance.transform.SetParent(Container, false);
    }

    public void AddBot()
    {
        // Ten is the roster cap shared by humans and bots.
        if (TotalCount == 10)
        {
            return;
        }

        // Bot ids keep rising from the last one in the list, so a removed id is not reused at
        // once: [1, 3] gives 4, and an empty list gives 1.
        int nextID = BotID.Count == 0 ? 1 : BotID[BotID.Count - 1] + 1;
        BotID.Add(nextID);
        var instance = NetworkHandler.Instance;
        // The integer Random.Range never returns its upper bound, so the symbol falls in 1 to
        // Count - 1. It is drawn again while any member's TeamSymbol or any bot's stored symbol
        // matches it.
        var symbol = Random.Range(1, LogoConfig.Symbol.Count);
        while (instance.NowLobby.Members.Any(m => instance.NowLobby.GetMemberData(m, "TeamSymbol") == symbol.ToString()) // NotTranslate
        || BotID.Any(b => instance.NowLobby.GetData($"Bot{b}Symbol") == symbol.ToString())) // NotTranslate
        {
            symbol = Random.Range(1, LogoConfig.Symbol.Count);
        }

        var id = Store.Global.Config.FindTeamNameBySymbol(symbol);
        instance.NowLobby.SetData("BotID", JsonConvert.SerializeObject(BotID)); // NotTranslate
        instance.NowLobby.SetData($"Bot{nextID}Symbol", $"{symbol}"); // NotTranslate
        instance.NowLobby.SetData($"Bot{nextID}Name", I18n.Info.Table.Get(id)); // NotTranslate
        // Each bot takes one Steam member slot, so humans plus bots stay within ten; with 3 bots
        // the lobby admits 7 members.
        instance.NowLobby.MaxMembers = 10 - BotID.Count; // NotTranslate
    }

    public void RemoveBot(int id)
    {
        // Only the local list and lobby keys change; non-owners see the change through BotID on
        // their next frame.
        BotID.Remove(id);
        var instance = NetworkHandler.Instance;
        instance.NowLobby.SetData("BotID", JsonConvert.SerializeObject(BotID)); // NotTranslate
        instance.NowLobby.DeleteData($"Bot{id}Symbol"); // NotTranslate
        instance.NowLobby.DeleteData($"Bot{id}Name"); // NotTranslate
        instance.NowLobby.MaxMembers = 10 - BotID.Count; // NotTranslate
    }

    private void UpdateNewGame()
    {
        var networkHandler = NetworkHandler.Instance;
        if (!networkHandler.IsLobbyOwner)
        {
            // Non-owners take the bot list from the lobby instead of keeping their own.
            BotID = JsonConvert.DeserializeObject<List<int>>(networkHandler.NowLobby.GetData("BotID")); // NotTranslate
        }

        var isLeague = networkHandler.NowLobby.GetData("GameType") == "League" ? 1 : 0; // NotTranslate

        // Rows are added or destroyed from the end until their count equals TotalCount.
        while (Teams.Count < TotalCount)
        {
            AddInfo();
        }

        while (Teams.Count > TotalCount)
        {
            Destroy(Teams[Teams.Count - 1]);
            Teams.RemoveAt(Teams.Count - 1);
        }

        var index = 0;

        // Members fill the first rows in lobby order, and bots fill the rows after them.
        foreach (var member in networkHandler.NowLobby.Members)
        {
            Teams[index].GetComponent<LobbyTeamInfo>().UpdateData(SelectPopup, networkHandler.NowLobby, member);
            index++;
        }

        for (var iter = 0; iter < BotID.Count; iter++)
        {
            var symbol = int.Parse(networkHandler.NowLobby.GetData($"Bot{BotID[iter]}Symbol")); // NotTranslate
            var name = networkHandler.NowLobby.GetData($"Bot{BotID[iter]}Name"); // NotTranslate
            // Adds rows if the member and bot counts together exceed the row list.
            while (index + iter >= Teams.Count)
            {
                AddInfo();
            }

            Teams[index + iter].GetComponent<LobbyTeamInfo>().UpdateBot(this, BotID[iter], LogoConfig.Symbol[symbol], name);
        }

        // The empty slot is moved behind the rows each frame, so rows added this frame stay ahead
        // of it.
        if (EmptyInstance)
        {
            EmptyInstance.transform.SetAsLastSibling();
        }
        // Only the owner of a league lobby with room left gets the empty slot. It is removed below
        // once the lobby is no longer a league or reaches ten.
        if (TotalCount < 10 && isLeague > 0 && !EmptyInstance && networkHandler.IsLobbyOwner)
        {
            EmptyInstance = Instantiate(EmptyPrefab);
            EmptyInstance.transform.SetParent(Container, false);
            EmptyInstance.GetComponent<LobbyTeamInfo>().UpdateEmpty(this);
        }
        
        if (EmptyInstance)
        {
            if (isLeague == 0 || TotalCount == 10)
            {
                Destroy(EmptyInstance);
                EmptyInstance = null;
            }
        }
    }

    /// <summary>
    /// Rows follow the stored team order: row i shows teams[i], and Matching is looked up by that
    /// team's ID. Unheld teams are numbered as bots in order, so with team 0 held and three teams,
    /// rows show the member, Bot1 and Bot2.
    /// </summary>
    private void UpdateLoadGame()
    {
        var networkHandler = NetworkHandler.Instance;
        var teams = Store.Global.GetAll<TeamInfo>();

        if (!networkHandler.IsLobbyOwner)
        {
            // Non-owners replace their Matching with the owner's published copy on every frame.
            Matching = JsonConvert.DeserializeObject<TeamMatchingData>(networkHandler.NowLobby.GetData("Matching")); // NotTranslate
        }

        while (Teams.Count < TotalCount)
        {
            AddInfo();
        }

        var iter = 1;
        for (var i = 0; i < teams.Count; i++)
        {
            if (Matching.Matching.ContainsKey(teams[i].ID))
            {
                var member = new Friend(Matching.Matching[teams[i].ID]);
                Teams[i].GetComponent<LobbyTeamInfo>().UpdateData(SelectPopup, networkHandler.NowLobby, member, teams[i].CustomLogo, teams[i].Name);
            }
            else
            {
                Teams[i].GetComponent<LobbyTeamInfo>().UpdateBot(this, iter, teams[i].CustomLogo, teams[i].Name);
                iter++;
            }
        }
    }

    private void Update()
    {
        var networkHandler = NetworkHandler.Instance;
        // Once the client is no longer in a lobby, it goes back to the title scene and skips the
        // roster update.
        if (!networkHandler.InLobby)
        {
            SceneManager.LoadScene("TitleScene"); // NotTranslate
            return;
        }

        if (Loading)
        {
            // The loading indicator stays up until the first row exists.
            Loading.SetActive(Teams.Count == 0);
        }

        // A SingleMatch lobby always takes the new-game layout, whatever its IsNewGame value.
        if (networkHandler.NowLobby.GetData("GameType") == "SingleMatch" || networkHandler.NowLobby.GetData("IsNewGame") == "True") // NotTranslate
        {
            UpdateNewGame();
        }
        else
        {
            UpdateLoadGame();
        }
    }
}
