/*
 * Lists Steam lobbies, optionally filtered, shows details of one chosen lobby and joins it. Mode
 * holds the single-match filters and League the league filters. Picking one clears the other, and
 * pressing the active button again resets it to 0, meaning no filter. Each filter change calls
 * Refresh, which also clears the selection, so Join works only after a lobby is picked from the
 * latest listing.
 */
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Steamworks;
using Steamworks.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LobbyList : MonoBehaviour
{
  /// <summary>
  /// Mode and League both use the values 1 and 2, so each value means something only against its
  /// own field.
  /// </summary>
  private static class Query
  {
    public const int SingleDraft = 1;
    public const int SingleEqual = 2;
    public const int LeagueNew = 1;
    public const int LeagueSave = 2;
  }

  public Transform RoomList;
  public GameObject RoomSlot;

  public int Mode;
  public int League;
  public UIHover DraftButton;
  public UIHover EqualButton;
  public UIHover NewButton;
  public UIHover SaveButton;

  public Text SelectedTitle;
  public Transform SelectedInfo;
  public GameObject SelectedInfoSlot;
  public GameObject EmptyInfo;
  
  private bool IsSelected;
  private Lobby SelectedLobby;

  /// <summary>
  /// Compares by lobby Id; always false before anything is selected.
  /// </summary>
  public bool IsSelectedLobby(Lobby lobby)
  {
    if (!IsSelected)
    {
      return false;
    }
    return SelectedLobby.Id == lobby.Id;
  }

  public void QueryDraft()
  {
    League = 0;
    Mode = Mode == Query.SingleDraft ? 0 : Query.SingleDraft;
    SetButtonFocus();
    Refresh();
  }

  public void QueryEqual()
  {
    League = 0;
    Mode = Mode == Query.SingleEqual ? 0 : Query.SingleEqual;
    SetButtonFocus();
    Refresh();
  }
  
  public void QueryNew()
  {
    Mode = 0;
    League = League == Query.LeagueNew ? 0 : Query.LeagueNew;
    SetButtonFocus();
    Refresh();
  }

  public void QuerySave()
  {
    Mode = 0;
    League = League == Query.LeagueSave ? 0 : Query.LeagueSave;
    SetButtonFocus();
    Refresh();
  }

  private void SetButtonFocus()
  {
    DraftButton.Focused = Mode == Query.SingleDraft;
    EqualButton.Focused = Mode == Query.SingleEqual;
    NewButton.Focused = League == Query.LeagueNew;
    SaveButton.Focused = League == Query.LeagueSave;
  }

  public void Start()
  {
    Refresh();
  }

  public async void Refresh()
  {
    // Rows, details and the selection are cleared before the query is awaited, so stale entries
    // never stay beside new results.
    ObjectPool.ClearChild(RoomList);
    ObjectPool.ClearChild(SelectedInfo);

    IsSelected = false;
    SelectedTitle.text = "";
    EmptyInfo.SetActive(true);
    
    // Each filter adds GameType plus one key: for example, a new league asks for GameType League
    // and IsNewGame True. With both fields 0, the unfiltered list is requested.
    LobbyQuery query = SteamMatchmaking.LobbyList;
    if (Mode != 0 || League != 0)
    {
      if (Mode == Query.SingleDraft)
      {
        query = query.WithKeyValue("GameType", "SingleMatch").WithKeyValue("AthleteType", "Draft");
      }

      if (Mode == Query.SingleEqual)
      {
        query = query.WithKeyValue("GameType", "SingleMatch").WithKeyValue("AthleteType", "Equal");
      }

      if (League == Query.LeagueNew)
      {
        query = query.WithKeyValue("GameType", "League").WithKeyValue("IsNewGame", "True");
      }

      if (League == Query.LeagueSave)
      {
        query = query.WithKeyValue("GameType", "League").WithKeyValue("IsNewGame", "False");
      }
    }
    Lobby[] lobbies = await query.RequestAsync();
    // A null result leaves the list empty.
    if (lobbies == null)
    {
      return;
    }

    foreach (Lobby lobby in lobbies)
    {
      GameObject obj = GameObject.Instantiate(RoomSlot);
      // Each row gets a reference to this list so it can call Select.
      obj.GetComponent<LobbyRoom>().Init(this, lobby);
      obj.transform.SetParent(RoomList, false);
    }
  }

  public void Select(Lobby lobby)
  {
    IsSelected = true;
    SelectedLobby = lobby;
    
    SelectedTitle.text = lobby.GetData("Title");
    EmptyInfo.SetActive(false);
    
    ObjectPool.ClearChild(SelectedInfo);
    List<(string key, string value)> info = BuildInfo(lobby);
    foreach (var pair in info)
    {
      GameObject obj = GameObject.Instantiate(SelectedInfoSlot);
      obj.GetComponent<LobbyRoomInfo>().Init(pair);
      obj.transform.SetParent(SelectedInfo, false);
    }
  }

  /// <summary>
  /// Builds localized label/value pairs. Every lobby gets team size, champion use (all, or the
  /// custom count) and balance. Single matches then add best-of and athlete type, and any other
  /// game type adds playoff and round totals.
  /// </summary>
  private List<(string key, string value)> BuildInfo(Lobby lobby)
  {
    List<(string key, string value)> list = new List<(string key, string value)>();

    I18nTable table = I18n.Info.Table;
    string championUseType = lobby.GetData("ChampionUseType");
    string usingChamp = lobby.GetData("UsingChamp");
    // An empty UsingChamp key gives a fresh UsingChampData, whose count is shown for custom use.
    UsingChampData usingChampData
      = usingChamp == "" ? new UsingChampData() : JsonConvert.DeserializeObject<UsingChampData>(usingChamp);
    string championBalanceType = lobby.GetData("ChampionBalanceType");
    string playerCount = lobby.GetData("PlayerCount");
    
    string titleMember = table.Get("multiplayer.1v1.member.title");
    list.Add((titleMember, $"{playerCount}vs{playerCount}"));

    string titleUse = table.Get("multiplayer.1v1.champion_use.title");
    string infoUse = championUseType == "Total" 
      ? table.Get("multiplayer.1v1.champion_use.total")
      : new I18nString("multiplayer.lobby.info.count", table, false).Build(new Dictionary<string, string>()
      {
        {
          "count", $"{usingChampData.Champions.Count}"
        }
      });
    list.Add((titleUse, infoUse));
    
    string titleBalance = table.Get("multiplayer.1v1.champion_balance.title");
    string infoBalance = table.Get("multiplayer.lobby.info." + (championBalanceType == "Base" ? "base" : "customize"));
    list.Add((titleBalance, infoBalance));

    if (lobby.GetData("GameType") == "SingleMatch")
    {
      string needWin = lobby.GetData("NeedWin");
      string athleteType = lobby.GetData("AthleteType");
      
      string titleWin = table.Get("multiplayer.1v1.win.title");
      // NeedWin "2" shows best of three; any other value shows best of five.
      string infoWin = table.Get(needWin == "2" ? "multiplayer.1v1.win.bo3" : "multiplayer.1v1.win.bo5");
      list.Add((titleWin, infoWin));
      
      string titleAthlete = table.Get("multiplayer.1v1.athlete.title");
      string infoAthlete = table.Get(athleteType == "Draft" ? "multiplayer.1v1.athlete.draft" : "multiplayer.1v1.athlete.equal");
      list.Add((titleAthlete, infoAthlete));
    }
    else
    {
      string round = lobby.GetData("Round");
      string playoff = lobby.GetData("Playoff");
      
      string titlePlayoff = table.Get("multiplayer.league.playoff.title");
      string infoPlayoff = table.Get("multiplayer.league.playoff." + playoff.ToEnLower());
      list.Add((titlePlayoff, infoPlayoff));
      
      // Teams are members plus bot ids, and a JSON null gives no bots. The total is rounds ×
      // (teams − 1): round "2" with 3 members and 3 bots makes 6 teams and 2 × 5 = 10.
      List<int> botId = JsonConvert.DeserializeObject<List<int>>(lobby.GetData("BotID")) ?? new List<int>();
      int teams = lobby.MemberCount + botId.Count;
      
      string roundCount = $"{int.Parse(round) * (teams - 1)}";
      
      string titleRound = table.Get("multiplayer.league.round.title");
      string infoRound = new I18nString("multiplayer.league.round.value", table, false).Build(new Dictionary<string, string>()
      {
        {
          "match", round
        },
        {
          "round", roundCount
        },
      });
      list.Add((titleRound, infoRound));
    }
    return list;
  }

  public async void Join()
  {
    if (!IsSelected)
    {
      return;
    }

    // The scene changes only on a successful join; any GameType other than SingleMatch opens the
    // league lobby.
    RoomEnter result = await SelectedLobby.Join();
    if (result == RoomEnter.Success)
    {
      if (SelectedLobby.GetData("GameType") == "SingleMatch")
      {
        SceneManager.LoadScene("SingleMatchLobbyScene");
      }
      else
      {
        SceneManager.LoadScene("LeagueLobbyScene");
      }
    }
  }
  
  public void Quit()
  {
    SceneManager.LoadScene("TitleScene");
  }
}
