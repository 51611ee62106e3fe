/*
 * Runs both sides of a multiplayer league lobby. The owner picks the settings (playoff, players
 * per team, champion use and balance, rounds) and writes them as lobby data strings, which every
 * client reads back each frame through Update and InitGuest. Incoming messages are handled by
 * role: the owner answers members' enter and team-select packets, while members act only on
 * packets from the owner. When the owner starts, RunServer either builds a new Store from the
 * lobby settings or rebinds a loaded save's teams to the current players, then saves it.
 * RunRoutine then waits for every member's socket before sending each one its index, the store and
 * the scene change.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;
using Syvovan;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LeagueLobby : LobbyHandler
{
  //리그 전용
  public LobbyTeamContainer Teams;
  public Text PlayerCountLabel;
  public UIHover ChampionUseTotalButton;
  public UIHover ChampionUseCustomButton;
  public UIHover ChampionBalanceBaseButton;
  public UIHover ChampionBalanceCustomButton;
  public UIHover PlayoffOn;
  public UIHover PlayoffOff;
  public I18nLabel Round;
  
  public Text GuestPlayoff;
  public I18nLabel GuestRound;
  public Text GuestPlayerCount;
  public LeagueDetail Detail;
  public GameObject DetailButton;

  private bool StartRun;
  
  /// <summary>
  /// Caps the round setting by team count: up to 4 teams allow 6, 5 or 6 teams allow 4, and more
  /// allow 2. Every read of "Round" is clamped through this, so a value chosen with few teams
  /// shrinks as teams join. For example, a stored "6" with 6 teams is used as 4.
  /// </summary>
  public int MaxRound(int teams)
  {
    if (teams <= 4)
    {
      return 6;
    }

    if (teams <= 6)
    {
      return 4;
    }

    return 2;
  }
  
  public override void Start()
  {
    base.Start();
    GameObject obj = GameObject.Instantiate(InfoChatPrefab);
    obj.transform.SetParent(Chat.transform, false);
    obj.GetComponent<I18nLabel>().text = "multiplayer.chat.league";
    obj.GetComponent<LobbyChat>().SetInfoColor();
    obj.GetComponent<LobbyChat>().InitSize();

    StartCoroutine(ScrollRoutine());
    
    // Only the owner writes settings. A new game gets fixed defaults, while a loaded game restores
    // them from the store's first TodayData and MultiplayData.
    if (NetworkHandler.Instance.IsLobbyOwner)
    {
      if (NetworkHandler.Instance.NowLobby.GetData("IsNewGame") == "True")
      {
        SetPlayoff("On");
        SetPlayerCount("4");
        SetChampionUse("Total");
        SetChampionBalance("Base");
        SetRound("2");
      }
      else
      {
        TodayData data = Store.Global.Get<TodayData>(0);
        MultiplayData multiPlayData = Store.Global.Get<MultiplayData>(0);
        SetPlayoff(multiPlayData.League.RunPlayoff ? "On" : "Off");
        SetPlayerCount($"{data.PlayerCount}");
        SetChampionUse(multiPlayData.League.ChampionUseType);
        SetChampionBalance(multiPlayData.League.ChampionBalanceType);
        SetRound($"{multiPlayData.League.Round}");
      }
      
      // Detail is initialised before its MultiData and PlusData are serialised into lobby data, so
      // the published JSON reflects that state.
      Detail.InitLoadGame();
      NetworkHandler.Instance.NowLobby.SetData("MultiConfig",JsonConvert.SerializeObject(Detail.MultiData));
      NetworkHandler.Instance.NowLobby.SetData("PlusData",JsonConvert.SerializeObject(Detail.PlusData));
    }
    

  }
  
  private void SelectTeam(SteamId id, int team)
  {
    // In a new game the team choice is ignored; only a loaded game moves a member onto an existing
    // team.
    if (NetworkHandler.Instance.NowLobby.GetData("IsNewGame") == "True")
    {
      return;
    }
    Teams.ChangeTeam(id, team);
  }

  protected override void HandleMessageFrom(SteamId id, byte[] data)
  {
    if (NetworkHandler.Instance.IsLobbyOwner)
    {
      BinaryFormatter formatter = new BinaryFormatter();
      // A member sends only these two; any other type is refused before it is built.
      formatter.Binder = new AllowedTypesBinder(typeof(LobbyEnterPacket), typeof(SelectTeamPacket));
      using (MemoryStream stream = new MemoryStream(data))
      {
        TFMPacket packet;
        // A packet the binder refuses or that cannot be read throws SerializationException and is
        // dropped without a reply.
        try { packet = (TFMPacket)formatter.Deserialize(stream); }
        catch (SerializationException) { return; }
        if (packet is LobbyEnterPacket)
        {
          // A member that has just entered gets the owner's whole store data, so it shows the same
          // save.
          SendPacket(id, new StoreSyncPacket(){Data = Store.Global.Data});
          return;
        }

        if (packet is SelectTeamPacket selectTeam)
        {
          SelectTeam(id, selectTeam.Team);
          return;
        }
      }
    }
    else
    {
      // A member ignores every message that does not come from the lobby owner.
      if (!NetworkHandler.Instance.NowLobby.IsOwnedBy(id))
      {
        return;
      }
      BinaryFormatter formatter = new BinaryFormatter();
      using (MemoryStream stream = new MemoryStream(data))
      {
        TFMPacket packet = (TFMPacket)formatter.Deserialize(stream);
        if (packet is StoreSyncPacket sync)
        {
          // The received data replaces the store's data before InitEntry is called on it.
          Store.Global.Data = sync.Data;
          Store.Global.InitEntry();
          return;
        }

        if (packet is StartGamePacket)
        {
          AddStartGameChat();
          // The member's ready flag goes back to "0" before it connects to the owner's server.
          NetworkHandler.Instance.NowLobby.SetMemberData("IsReady", "0");
          NetworkHandler.Instance.Connect(NetworkHandler.Instance.NowLobby.Owner.Id, false);
          return;
        }
      }
    }
  }

  protected override void Update()
  {
    base.Update();
    NetworkHandler net = NetworkHandler.Instance;
    ReadyButton.SetActive(!NetworkHandler.Instance.IsLobbyOwner);
    StartButton.SetActive(NetworkHandler.Instance.IsLobbyOwner);
    DetailButton.SetActive(!IsStartGame);
    if (ReadyButton.activeSelf)
    {
      // The button shows as focused only when this member's "IsReady" value equals RunCount as
      // text, so a "0" left from a reset does not count as ready.
      ReadyButton.GetComponent<UIHover>().Focused
        = net.NowLobby.GetMemberData(new Friend(SteamClient.SteamId), "IsReady") == $"{RunCount}";
    }
    ReadyButton.GetComponent<Button>().interactable = !IsStartGame && !Teams.Loading.activeSelf;
    // Start needs at least four teams, an even count, every member ready and no start in progress.
    // With 5 teams it stays disabled.
    StartButton.GetComponent<Button>().interactable
      = Teams.TotalCount >= 4 && Teams.TotalCount % 2 == 0 && AllReady() && !IsStartGame;

    // "match" is the clamped round setting and "round" multiplies it by teams minus one. For
    // example, 4 teams with Round 6 shows 6 and 18.
    int round = int.Parse(NetworkHandler.Instance.NowLobby.GetData("Round"));
    round = Mathf.Min(round, MaxRound(Teams.TotalCount));
    Round.SetBuildParam(new Dictionary<string, string>()
    {
      {
        "match", $"{round}"
      },
      {
        "round", $"{round * (Teams.TotalCount - 1)}"
      },
    });
    InitGuest();
  }
  
  public void SetPlayoffDesc()
  {
    if (NetworkHandler.Instance.NowLobby.GetData("Playoff") == "On")
    {
      SetDesc("multiplayer.league.desc.playoff.on");
    }
    else
    {
      SetDesc("multiplayer.league.desc.playoff.off");
    }
  }
  
  /// <summary>
  /// Refreshes the read-only labels shown to non-owners from lobby data. Update calls it every
  /// frame, so they follow the owner's changes.
  /// </summary>
  public override void InitGuest()
  {
    base.InitGuest();
    if (NetworkHandler.Instance.NowLobby.GetData("Playoff") == "On")
    {
      GuestPlayoff.text = "multiplayer.league.playoff.on";
    }
    else
    {
      GuestPlayoff.text = "multiplayer.league.playoff.off";
    }

    string playerCount = NetworkHandler.Instance.NowLobby.GetData("PlayerCount");
    GuestPlayerCount.text = playerCount + " vs " + playerCount;
    
    
    if (NetworkHandler.Instance.NowLobby.GetData("ChampionUseType") == "Total")
    {
      GuestChampionUse.text = "multiplayer.1v1.champion_use.total";
    }
    else
    {
      string json = NetworkHandler.Instance.NowLobby.GetData("UsingChamp");
      // Empty "UsingChamp" data gives a default object, and the shown name falls back to "Custom"
      // when the file name is null.
      UsingChampData res = json == "" ? new UsingChampData() : JsonConvert.DeserializeObject<UsingChampData>(json);
      
      GuestChampionUse.text = "multiplayer.1v1.champion_use.custom_player";
      GuestChampionUse.SetBuildParam(new Dictionary<string, string>()
      {
        {
          "name", res?.FileName ?? "Custom"
        }
      });
    }
    
    if (NetworkHandler.Instance.NowLobby.GetData("ChampionBalanceType") == "Base")
    {
      GuestChampionBalance.text = "multiplayer.1v1.champion_balance.base";
    }
    else
    {
      string json = NetworkHandler.Instance.NowLobby.GetData("BalanceChamp");
      // The balance data is stored as base64 rather than JSON; empty data falls back the same way
      // as above.
      BalanceChampData res = json == "" ? new BalanceChampData() : BalanceChampData.FromBase64(json);
      
      GuestChampionBalance.text = "multiplayer.1v1.champion_use.custom_player";
      GuestChampionBalance.SetBuildParam(new Dictionary<string, string>()
      {
        {
          "name", res?.FileName ?? "Custom"
        }
      });
    }

    int round = int.Parse(NetworkHandler.Instance.NowLobby.GetData("Round"));
    round = Mathf.Min(round, MaxRound(Teams.TotalCount));
    GuestRound.SetBuildParam(new Dictionary<string, string>()
    {
      {
        "match", $"{round}"
      },
      {
        "round", $"{round * (Teams.TotalCount - 1)}"
      },
    });
  }

  public void RunTestServer(bool isLoad)
  {
    RunServer(true, isLoad);
  }
  
  /// <summary>
  /// StartRun is set here and never cleared in this class, so repeated presses after the first do
  /// nothing. The checks repeat the Start button's conditions.
  /// </summary>
  public void Run()
  {
    if (!AllReady() || Teams.TotalCount < 4 || Teams.TotalCount % 2 != 0 || StartRun)
    {
      return;
    }
    StartRun = true;
    // A load happens only when "IsNewGame" is exactly "False".
    bool isLoad = NetworkHandler.Instance.NowLobby.GetData("IsNewGame") == "False";
    RunServer(false, isLoad);
  }

  /// <summary>
  /// Re-applies the stored settings so the owner's buttons and player-count label match the lobby
  /// data. Round has no button state to restore.
  /// </summary>
  protected override void InitHost()
  {
    SetPlayoff(NetworkHandler.Instance.NowLobby.GetData("Playoff"));
    SetPlayerCount(NetworkHandler.Instance.NowLobby.GetData("PlayerCount"));
    SetChampionUse(NetworkHandler.Instance.NowLobby.GetData("ChampionUseType"));
    SetChampionBalance(NetworkHandler.Instance.NowLobby.GetData("ChampionBalanceType"));
  }

  public void RunServer(bool isLocal, bool isLoad)
  {
    NetworkHandler net = NetworkHandler.Instance;
    // The server is opened and the lobby closed to new joins before any store is built.
    net.OpenServer(isLocal);
    net.NowLobby.SetJoinable(false);
    if (!isLoad)
    {
      // The tick count of the current UTC time names the save, so each new run writes a distinct
      // slot file.
      string fileName = $"slot_{DateTime.UtcNow.Ticks}.mtfm";
      Store.Global = new Store(Config, fileName, isLoad);
      
      Store.Global.Reset();
      int teams = Teams.TotalCount;
      int playerCount = int.Parse(NetworkHandler.Instance.NowLobby.GetData("PlayerCount"));
      // Member IDs are kept in lobby member order. Team i above 0 takes memberIds[i] as its
      // player, and teams beyond the member count get null.
      List<SteamId?> memberIds = new List<SteamId?>();
      foreach (Friend member in net.NowLobby.Members)
      {
        memberIds.Add(member.Id);
      }
      Store.Global.Add(new PatchOrderData());
      Store.Global.Add(new NameData());
      
      // One TodayData per team, in team order, so TodayData i lines up with TeamInfo i.
      for (int i = 0; i < teams; i++)
      {
        Store.Global.Add(new TodayData(Detail.MultiData.StartGold,TodayData.FirstSeason)
        {
          IsPlayTutorial = true,
          PlayerCount = playerCount,
          CoachName = Teams.Teams[i].GetComponent<LobbyTeamInfo>().CoachName,
          CoachHair = Teams.Teams[i].GetComponent<LobbyTeamInfo>().Hair,
        });
      }
      Store.Global.Add(new ChampionPatch());
      
      // Team 0 is always the host, built from the local CommonStore profile rather than from
      // Teams.Teams[0]. For that reason the next loop starts at 1.
      Store.Global.Add(new TeamInfo()
      {
        Symbol = -1, CustomLogo = CommonStore.Data.TeamLogo,
        Hair = CommonStore.Data.CoachHair, NameKey = CommonStore.Data.TeamName,
        UseKey = true, LastPlayer = SteamClient.SteamId,
      });
      for (int i = 1; i < teams; i++)
      {
        Store.Global.Add(new TeamInfo()
        {
          Symbol = -1,
          CustomLogo = Teams.Teams[i].GetComponent<LobbyTeamInfo>().Logo,
          Hair = Teams.Teams[i].GetComponent<LobbyTeamInfo>().Hair,
          NameKey = Teams.Teams[i].GetComponent<LobbyTeamInfo>().TeamNameValue,
          UseKey = true,
          LastPlayer = i < memberIds.Count ? memberIds[i] : null,
        });
      }
      Store.Global.Add(new MultiplayData()
      {
        Type = MultiplayType.League,
        League = new MultiLeagueConfig()
        {
          Round = Mathf.Min(int.Parse(NetworkHandler.Instance.NowLobby.GetData("Round")), MaxRound(Teams.TotalCount)),
          RunPlayoff = NetworkHandler.Instance.NowLobby.GetData("Playoff") == "On",
          AddNewChampion = Detail.MultiData.AddNewChampion,
          IsExpand = Detail.MultiData.IsExpand,
          IsPatch = Detail.MultiData.IsPatch,
          LeagueLevel = Detail.MultiData.LeagueLevel,
          StartGold = Detail.MultiData.StartGold,
          ChampionUseType = NetworkHandler.Instance.NowLobby.GetData("ChampionUseType"),
          ChampionBalanceType = NetworkHandler.Instance.NowLobby.GetData("ChampionBalanceType"),
        },
      });
      
      // The champion-use data defaults to a freshly initialised set; only "Custom" replaces it
      // with the JSON from "UsingChamp".
      UsingChampData data = new UsingChampData();
      data.Init();
      if (NetworkHandler.Instance.NowLobby.GetData("ChampionUseType") == "Custom")
      {
        data = JsonConvert.DeserializeObject<UsingChampData>(NetworkHandler.Instance.NowLobby.GetData("UsingChamp"));
      }
      Store.Global.Get<MultiplayData>(0).League.UseData = data;
      Store.Global.Get<PatchOrderData>(0).SetInMulti(data);

      if (NetworkHandler.Instance.NowLobby.GetData("ChampionBalanceType") == "Custom")
      {
        // Each champion patch in the custom balance is applied to the shared ChampionPatch before
        // the balance is kept in the config.
        var custom = BalanceChampData.FromBase64(NetworkHandler.Instance.NowLobby.GetData("BalanceChamp"));
        foreach (var patch in custom.Champions)
        {
          Store.Global.Get<ChampionPatch>(0).ApplyPatch(patch);
        }
        Store.Global.Get<MultiplayData>(0).League.BalanceData = custom;
      }
      else
      {
        Store.Global.Get<MultiplayData>(0).League.BalanceData = new BalanceChampData();
        Store.Global.Get<MultiplayData>(0).League.BalanceData.Init();
      }

      // Ban-pick time and difficulty are fixed at 30 and Normal; only term, champion and intensity
      // come from Detail.
      Store.Global.Add(new GamePlusData()
      {
        BanpickTime = 30,
        Term = Detail.PlusData.Term,
        Champion = Detail.PlusData.Champion,
        Difficulty = GameDifficulty.Normal,
        Intensity = Detail.PlusData.Intensity,
        PlayerCount = playerCount,
      });
      
      
      // Each team gets its own EventData, UIData and KeepData, added in team order like TodayData.
      for (int i = 0; i < teams; i++)
      {
        Store.Global.Add(new EventData());
        Store.Global.Add(new UIData());
        Store.Global.Add(new KeepData());
      }
      Store.Global.Add(new AIGrowthData());
      
      TodayData todayData = Store.Global.Get<TodayData>(0);
      GamePlusData plusData = Store.Global.Get<GamePlusData>(0);
      // The patch order comes from the plus-data champion setting, and the first TodayData starts
      // at patch 1.
      Store.Global.Get<PatchOrderData>(0).InitPatchOrderMulti(plusData.Champion);
      todayData.Patch = 1;
      
      // 선수 생성
      List<AthleteConfig> members = Config.StartMember;
      // Each team receives one athlete built from every StartMember config.
      for (int i = 0; i < teams; i++)
      {
        for (int j = 0; j < members.Count; j++)
        {
          Store.Global.Get<TeamInfo>(i).AddAthlete(members[j].CreateAthlete(Config.Hair)); 
        }
      }
      
      // The league is created from the config for the chosen level, cast to LeagueConfig, and
      // filled with every TeamInfo in the store.
      LeagueInfo league
        = (Config.GetCompetitionConfigByLevel(Detail.MultiData.LeagueLevel) as LeagueConfig)
        .CreateWithTeams(Store.Global.GetAll<TeamInfo>());
      league.Name = "league.multi";
      league.Symbol = 6;
      
      TodayData.StartGame();
    }
    else
    {
      // For a loaded game, a team found in the matching table is bound to that player, and its
      // hair and coach name are copied from the player's member data. Other teams lose their
      // player and are named "Bot 1", "Bot 2" and so on, in store order.
      int random = 1;
      foreach (var team in Store.Global.GetAll<TeamInfo>())
      {
        if (Teams.Matching.Matching.ContainsKey(team.ID))
        {
          team.LastPlayer = Teams.Matching.Matching[team.ID];
          team.Hair = int.Parse(net.NowLobby.GetMemberData(new Friend((SteamId)team.LastPlayer.Value), "CoachHair"));
          TodayData today = Store.Global.Get<TodayData>(team.ID);
          today.CoachHair = team.Hair;
          today.CoachName = net.NowLobby.GetMemberData(new Friend((SteamId)team.LastPlayer.Value), "CoachName");
        }
        else
        {
          team.LastPlayer = null;
          Store.Global.Get<TodayData>(team.ID).CoachName = $"Bot {random++}";
        }
      }
    }
    // Both branches save the file before the game starts and the handoff routine runs.
    Store.Global.SaveFile();
    StartGame();
    StartCoroutine(RunRoutine());
  }
  
  public void SetPlayerCountDesc()
  {
    // Values other than "2", "3" and "4" leave the description unchanged.
    string playerCount = NetworkHandler.Instance.NowLobby.GetData("PlayerCount");
    if (playerCount == "2")
    {
      SetDesc("multiplayer.1v1.desc.player_count.2v2");
    }
    else if (playerCount == "3")
    {
      SetDesc("multiplayer.1v1.desc.player_count.3v3");
    }
    else if (playerCount == "4")
    {
      SetDesc("multiplayer.1v1.desc.player_count.4v4");
    }
  }

  /// <summary>
  /// Cycles the players per team downward, 4→3→2→4. Any value outside 2–4 stays as it is, but the
  /// description is still refreshed.
  /// </summary>
  public void LeftPlayerCount()
  {
    string playerCount = NetworkHandler.Instance.NowLobby.GetData("PlayerCount");
    if (playerCount == "2")
    {
      SetPlayerCount("4");
    }
    else if (playerCount == "3")
    {
      SetPlayerCount("2");
    }
    else if (playerCount == "4")
    {
      SetPlayerCount("3");
    }
    SetPlayerCountDesc();
  }
  
  /// <summary>
  /// Cycles upward, 2→3→4→2, with the same handling of other values.
  /// </summary>
  public void RightPlayerCount()
  {
    string playerCount = NetworkHandler.Instance.NowLobby.GetData("PlayerCount");
    if (playerCount == "2")
    {
      SetPlayerCount("3");
    }
    else if (playerCount == "3")
    {
      SetPlayerCount("4");
    }
    else if (playerCount == "4")
    {
      SetPlayerCount("2");
    }
    SetPlayerCountDesc();
  }

  /// <summary>
  /// Steps down by 2 after clamping and wraps to the maximum at zero or below. With a maximum of 6:
  /// 6→4→2→6.
  /// </summary>
  public void LeftRound()
  {
    int round = int.Parse(NetworkHandler.Instance.NowLobby.GetData("Round"));
    int maxRound = MaxRound(Teams.TotalCount);
    round = Mathf.Min(round, maxRound);

    round -= 2;
    if (round <= 0)
    {
      round = maxRound;
    }
    
    SetRound($"{round}");
  }
  
  /// <summary>
  /// Steps up by 2 and wraps to 2 past the maximum. With a maximum of 2 the value stays at 2.
  /// </summary>
  public void RightRound()
  {
    int round = int.Parse(NetworkHandler.Instance.NowLobby.GetData("Round"));
    int maxRound = MaxRound(Teams.TotalCount);
    round = Mathf.Min(round, maxRound);

    round += 2;
    if (round > maxRound)
    {
      round = 2;
    }

    SetRound($"{round}");
  }

  /// <summary>
  /// Stores the playoff setting and highlights the matching button. Any other string unfocuses both
  /// buttons.
  /// </summary>
  public void SetPlayoff(string type)
  {
    NetworkHandler.Instance.NowLobby.SetData("Playoff", type);
    PlayoffOn.Focused = type == "On";
    PlayoffOff.Focused = type == "Off";
  }

  public void SetPlayerCount(string count)
  {
    NetworkHandler.Instance.NowLobby.SetData("PlayerCount", count);
    PlayerCountLabel.text = count + " vs " + count;
  }

  public void SetChampionUse(string useType)
  {
    NetworkHandler.Instance.NowLobby.SetData("ChampionUseType", useType);
    ChampionUseTotalButton.Focused = useType == "Total";
    ChampionUseCustomButton.Focused = useType == "Custom";
  }
  
  public void SetChampionBalance(string balanceType)
  {
    NetworkHandler.Instance.NowLobby.SetData("ChampionBalanceType", balanceType);
    ChampionBalanceBaseButton.Focused = balanceType == "Base";
    ChampionBalanceCustomButton.Focused = balanceType == "Custom";
  }
  
  /// <summary>
  /// Only the lobby data changes; the round labels are rebuilt from it in Update.
  /// </summary>
  public void SetRound(string round)
  {
    NetworkHandler.Instance.NowLobby.SetData("Round", round);
  }
  
  /// <summary>
  /// Waits frame by frame until every member except the host has a connected socket, then waits 2
  /// more seconds before the handoff.
  /// </summary>
  private IEnumerator RunRoutine()
  {
    NetworkHandler handler = NetworkHandler.Instance;
    while (handler.SocketManager.Connected.Count < handler.NowLobby.MemberCount - 1)
    {
      yield return null;
    }
    yield return new WaitForSeconds(2f);
    // The player count includes the host, which is why one is added to the connected clients.
    MultiLeagueHandler.PlayerCount = handler.SocketManager.Connected.Count + 1;
  
    // The host's own team is the one whose player is the local Steam ID, and that team's ID
    // becomes the server and local player index.
    TeamInfo team = Store.Global.QuerySingle<TeamInfo>((t) => t.LastPlayer == SteamClient.SteamId);
    handler.SocketManager.ServerIndex = team.ID;
    NetworkHandler.PlayerIndex = team.ID;
    // Each client gets, in this order, its player index, the player count, the full store and the
    // scene change. After that the host loads the same scene itself.
    for (int i = 0; i < handler.SocketManager.Connected.Count; i++)
    {
      handler.SetClientPlayerIndex(handler.SocketManager.Connected[i].Id);
      handler.SendToClient(handler.SocketManager.Connected[i].Id, new PlayerCountPacket()
      {
        PlayerCount = MultiLeagueHandler.PlayerCount
      });
      handler.SendToClient(handler.SocketManager.Connected[i].Id, new StoreSyncPacket()
      {
        Data = Store.Global.Data,
      });
      handler.SendToClient(handler.SocketManager.Connected[i].Id, new ChangeScenePacket()
      {
        SceneName = "InGameScene"
      });
    }
    UnityEngine.SceneManagement.SceneManager.LoadScene("InGameScene");
  }
}
