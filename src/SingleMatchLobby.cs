/*
 * Runs the host and guest views of a lobby for one custom match between two players, keeping every
 * match setting in the networked lobby's key/value data. On the host, the setter methods write a
 * setting to the lobby and refresh the host's buttons and labels. Every frame, InitGuest reads the
 * same keys back to fill the read-only guest labels. When all members are ready, the host calls
 * Run, which builds the whole game state in the global store from those keys, opens a server,
 * syncs the store to the guest and loads the match scene. The guest waits for a start packet from
 * the owner and then connects as a client.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Syvovan;
using Steamworks;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Every setting lives under a lobby data key: NeedWin, PlayerCount, ChampionUseType, UsingChamp,
/// ChampionBalanceType, BalanceChamp, AthleteType, Attack, Defence and AthleteLevel. Host widgets
/// and guest labels are both derived from these keys.
/// </summary>
public class SingleMatchLobby : LobbyHandler
{
    /// <summary>
    /// Source of the random looks given to athletes built for equal-stat matches in RunServer.
    /// </summary>
    public HairConfig HairConfig;
    /// <summary>
    /// Indexed by AthleteLevel minus one, so level "1" uses element 0 and level "5" uses element 4;
    /// draft matches need at least five entries for every level to work.
    /// </summary>
    public List<RecruitConfig> AthleteConfig;
    public GameObject InviteButton;
    public UIHover Bo3Button;
    public UIHover Bo5Button;
    public Text PlayerCountLabel;
    public UIHover ChampionUseTotalButton;
    public UIHover ChampionUseCustomButton;
    public UIHover ChampionBalanceBaseButton;
    public UIHover ChampionBalanceCustomButton;

    public UIHover AthleteDraftButton;
    public UIHover AthleteEqualButton;
    public I18nLabel AthleteLevelLabel;
    /// <summary>
    /// Host-side text inputs; the parameterless SetAttack and SetDefence read them, and the string
    /// overloads write the clamped value back into them.
    /// </summary>
    public ConsoleInputField AttackField;
    public ConsoleInputField DefenceField;
    public GameObject AthleteDraftInfo;
    public GameObject AthleteEqualInfo;
    /// <summary>
    /// Read-only mirrors of the host settings, rewritten each frame by InitGuest.
    /// </summary>
    public I18nLabel GuestWinCondition;
    public Text GuestPlayerCount;
    public I18nLabel GuestAthlete;
    public I18nLabel GuestAthleteLevelLabel;
    public Text GuestAthleteAttack;
    public Text GuestAthleteDefence;
    public GameObject GuestAthleteDraftInfo;
    public GameObject GuestAthleteEqualInfo;

    public override void Start()
    {
        base.Start();

        // Only the lobby owner may change lobby data, so only the owner writes settings; the other
        // side only publishes its own member data.
        if (NetworkHandler.Instance.IsLobbyOwner)
        {
            NetworkHandler.Instance.NowLobby.SetJoinable(true);

            // On the first run the owner writes defaults: best of three (NeedWin 2), 4 vs 4, all
            // champions, base balance, draft athletes, 50/50 stats and level 1.
            if (RunCount == 1)
            {
                SetWinCondition("2");
                SetPlayerCount("4");
                SetChampionUse("Total");
                SetChampionBalance("Base");
                SetAthleteType("Draft");
                SetAttack("50");
                SetDefence("50");
                SetAthleteLevel("1");
            }
            else
            {
                // On later runs the lobby still holds the previous settings, so they are reapplied
                // to refresh the host widgets instead of being reset.
                UpdateState();
            }
        }
        else
        {
            // Run reads TeamName and TeamSymbol from this member data to build the opponent's
            // TeamInfo, so a guest must publish them before the host starts.
            NetworkHandler.Instance.NowLobby.SetMemberData("TeamName", CommonStore.Data.TeamName);
            // The logo's raw bytes are Base64 encoded because member data holds strings; Run
            // decodes them with Convert.FromBase64String.
            NetworkHandler.Instance.NowLobby.SetMemberData("TeamSymbol", Convert.ToBase64String(CommonStore.Data.TeamLogo.RawData));
            NetworkHandler.Instance.NowLobby.SetMemberData("CoachHair", CommonStore.Data.CoachHair.ToString());
            NetworkHandler.Instance.NowLobby.SetMemberData("CoachName", CommonStore.Data.CoachName.ToString());
        }
    }

    public void SetAthleteLevel(string level)
    {
        // The value is stored as given even when it is outside "1" to "5"; in that case the label
        // is simply left unchanged.
        NetworkHandler.Instance.NowLobby.SetData("AthleteLevel", level);

        switch (level)
        {
            case "1": AthleteLevelLabel.text = "league.amateur"; break;
            case "2": AthleteLevelLabel.text = "league.semi_pro"; break;
            case "3": AthleteLevelLabel.text = "league.pro2"; break;
            case "4": AthleteLevelLabel.text = "league.pro"; break;
            case "5": AthleteLevelLabel.text = "league.worlds"; break;
        }
    }

    /// <summary>
    /// Sets the description text for the current team size; values other than "2", "3" or "4" leave
    /// the description unchanged.
    /// </summary>
    public void SetPlayerCountDesc()
    {
        string PlayerCount = NetworkHandler.Instance.NowLobby.GetData("PlayerCount");
        if (PlayerCount == "2")
            SetDesc("multiplayer.1v1.desc.player_count.2v2");
        else if (PlayerCount == "3")
            SetDesc("multiplayer.1v1.desc.player_count.3v3");
        else if (PlayerCount == "4")
            SetDesc("multiplayer.1v1.desc.player_count.4v4");
    }

    protected override void Update()
    {
        base.Update();
        NetworkHandler Handler = NetworkHandler.Instance;

        // The invite button stays visible until the lobby is full.
        InviteButton.SetActive(Handler.NowLobby.MemberCount != Handler.NowLobby.MaxMembers);
        ReadyButton.SetActive(!Handler.IsLobbyOwner);
        StartButton.SetActive(Handler.IsLobbyOwner);

        // A member counts as ready when its IsReady data equals the current RunCount, so a ready
        // flag left over from an earlier run does not count.
        if(ReadyButton.activeSelf) ReadyButton.GetComponent<UIHover>().Focused = Handler.NowLobby.GetMemberData(new Friend(SteamClient.SteamId), "IsReady") == string.Format("{0}", RunCount);
        ReadyButton.GetComponent<Button>().interactable = !IsStartGame;
        // Start needs at least one other member, everyone ready and no start already in progress.
        StartButton.GetComponent<Button>().interactable = Handler.NowLobby.MemberCount > 1 && AllReady() && !IsStartGame;

        // Runs every frame on both host and guest, so the guest labels follow any lobby change
        // within a frame.
        InitGuest();
    }

    protected override void HandleMessageFrom(SteamId id, byte[] data)
    {
        // Packets from anyone other than the lobby owner are ignored.
        if (!NetworkHandler.Instance.NowLobby.IsOwnedBy(id)) return;

        var binary = new BinaryFormatter();
        // The binder limits deserialization to StartGamePacket; data that fails to deserialize and
        // any other packet type are dropped without effect.
        binary.Binder = new AllowedTypesBinder(typeof(StartGamePacket));
        using (var stream = new MemoryStream(data))
        {
            TFMPacket result;
            try { result = (TFMPacket)binary.Deserialize(stream); }
            catch (SerializationException) { return; }
            if (!(result is StartGamePacket)) return;

            AddStartGameChat();

            // The ready flag is cleared to "0" before connecting, so it no longer matches any
            // RunCount and the guest has to ready up again for the next match.
            NetworkHandler.Instance.NowLobby.SetMemberData("IsReady", "0");
            NetworkHandler.Instance.Connect(NetworkHandler.Instance.NowLobby.Owner.Id, false);
        }
    }

    protected override void InitHost()
    {
        UpdateState();
    }

    public override void InitGuest()
    {
        base.InitGuest();
        // NeedWin is the number of wins required, and the series length is twice that minus one:
        // NeedWin 2 gives bo3 and NeedWin 3 gives bo5.
        int NeedWin = int.Parse(NetworkHandler.Instance.NowLobby.GetData("NeedWin"));
        GuestWinCondition.text = string.Format("multiplayer.1v1.win.bo{0}", NeedWin * 2 - 1);

        string PlayerCount = NetworkHandler.Instance.NowLobby.GetData("PlayerCount");
        GuestPlayerCount.text = PlayerCount + " vs " + PlayerCount;

        string ChampUseData = NetworkHandler.Instance.NowLobby.GetData("ChampionUseType");
        if(ChampUseData == "Total")
        {
            GuestChampionUse.text = "multiplayer.1v1.champion_use.total";
        }
        else
        {
            string ChampData = NetworkHandler.Instance.NowLobby.GetData("UsingChamp");
            // An empty UsingChamp value yields a fresh object rather than a parse; when the object
            // has no FileName, the label shows "Custom".
            UsingChampData Data = (ChampData == "") ? new UsingChampData() : JsonConvert.DeserializeObject<UsingChampData>(ChampData);

            GuestChampionUse.text = "multiplayer.1v1.champion_use.custom_player";
            GuestChampionUse.SetBuildParam(new Dictionary<string, string>() { { "name", Data?.FileName ?? "Custom" } });
        }

        ChampUseData = NetworkHandler.Instance.NowLobby.GetData("ChampionBalanceType");
        if (ChampUseData == "Base")
        {
            GuestChampionBalance.text = "multiplayer.1v1.champion_balance.base";
        }
        else
        {
            string ChampData = NetworkHandler.Instance.NowLobby.GetData("BalanceChamp");
            // BalanceChamp is a Base64 string decoded by BalanceChampData.FromBase64; an empty
            // value falls back to a new, empty object.
            BalanceChampData Data = (ChampData == "") ? new BalanceChampData() : BalanceChampData.FromBase64(ChampData);

            GuestChampionBalance.text = "multiplayer.1v1.champion_use.custom_player";
            GuestChampionBalance.SetBuildParam(new Dictionary<string, string>() { { "name", Data?.FileName ?? "Custom" } });
        }

        string Type = NetworkHandler.Instance.NowLobby.GetData("AthleteType");

        if (Type == "Draft")
            GuestAthlete.text = "multiplayer.1v1.athlete.draft";
        else
            GuestAthlete.text = "multiplayer.1v1.athlete.equal";

        // Exactly one info panel shows for "Draft" or "Equal"; any other value hides both, while
        // the label text above falls back to equal.
        GuestAthleteDraftInfo.SetActive(Type == "Draft");
        GuestAthleteEqualInfo.SetActive(Type == "Equal");

        GuestAthleteAttack.text = NetworkHandler.Instance.NowLobby.GetData("Attack");
        GuestAthleteDefence.text = NetworkHandler.Instance.NowLobby.GetData("Defence");

        string AthleteLevel = NetworkHandler.Instance.NowLobby.GetData("AthleteLevel");

        switch (AthleteLevel)
        {
            case "1": GuestAthleteLevelLabel.text = "league.amateur"; break;
            case "2": GuestAthleteLevelLabel.text = "league.semi_pro"; break;
            case "3": GuestAthleteLevelLabel.text = "league.pro2"; break;
            case "4": GuestAthleteLevelLabel.text = "league.pro"; break;
            case "5": GuestAthleteLevelLabel.text = "league.worlds"; break;
        }
    }

    /// <summary>
    /// Level selection wraps around, so Left from "1" gives "5" and Right from "5" gives "1"; an
    /// unrecognised value leaves the level unchanged.
    /// </summary>
    public void LeftAthleteLevel()
    {
        string Level = NetworkHandler.Instance.NowLobby.GetData("AthleteLevel");

        if (Level == "1") SetAthleteLevel("5");
        else if (Level == "2") SetAthleteLevel("1");
        else if (Level == "3") SetAthleteLevel("2");
        else if (Level == "4") SetAthleteLevel("3");
        else if (Level == "5") SetAthleteLevel("4");
    }
    public void RightAthleteLevel()
    {
        string Level = NetworkHandler.Instance.NowLobby.GetData("AthleteLevel");

        if (Level == "1") SetAthleteLevel("2");
        else if (Level == "2") SetAthleteLevel("3");
        else if (Level == "3") SetAthleteLevel("4");
        else if (Level == "4") SetAthleteLevel("5");
        else if (Level == "5") SetAthleteLevel("1");
    }

    /// <summary>
    /// Team size cycles through 2, 3 and 4 with wrap-around, then the description is refreshed to
    /// match.
    /// </summary>
    public void LeftPlayerCount()
    {
        string PlayerCount = NetworkHandler.Instance.NowLobby.GetData("PlayerCount");

        if (PlayerCount == "2") SetPlayerCount("4");
        else if (PlayerCount == "3") SetPlayerCount("2");
        else if (PlayerCount == "4") SetPlayerCount("3");

        SetPlayerCountDesc();
    }
    public void RightPlayerCount()
    {
        string PlayerCount = NetworkHandler.Instance.NowLobby.GetData("PlayerCount");

        if (PlayerCount == "2") SetPlayerCount("3");
        else if (PlayerCount == "3") SetPlayerCount("4");
        else if (PlayerCount == "4") SetPlayerCount("2");

        SetPlayerCountDesc();
    }

    public void SetWinConditionDesc()
    {
        // Any value other than "2" is described as best of five.
        if(NetworkHandler.Instance.NowLobby.GetData("NeedWin") == "2")
            SetDesc("multiplayer.1v1.desc.win.bo3");
        else
            SetDesc("multiplayer.1v1.desc.win.bo5");
    }

    /// <summary>
    /// Rewrites every key with its current value through the regular setters, so each host widget
    /// matches the lobby without any setting changing.
    /// </summary>
    public void UpdateState()
    {
        SetWinCondition(NetworkHandler.Instance.NowLobby.GetData("NeedWin"));
        SetPlayerCount(NetworkHandler.Instance.NowLobby.GetData("PlayerCount"));
        SetChampionUse(NetworkHandler.Instance.NowLobby.GetData("ChampionUseType"));
        SetChampionBalance(NetworkHandler.Instance.NowLobby.GetData("ChampionBalanceType"));
        SetAthleteType(NetworkHandler.Instance.NowLobby.GetData("AthleteType"));
        SetAttack(NetworkHandler.Instance.NowLobby.GetData("Attack"));
        SetDefence(NetworkHandler.Instance.NowLobby.GetData("Defence"));
        SetAthleteLevel(NetworkHandler.Instance.NowLobby.GetData("AthleteLevel"));        
    }

    public void SetWinCondition(string type)
    {
        NetworkHandler.Instance.NowLobby.SetData("NeedWin", type);
        // "2" focuses the best-of-three button and "3" focuses best-of-five; any other value
        // focuses neither.
        Bo3Button.Focused = type == "2";
        Bo5Button.Focused = type == "3";
    }

    public void SetPlayerCount(string count)
    {
        NetworkHandler.Instance.NowLobby.SetData("PlayerCount", count);
        PlayerCountLabel.text = string.Format("{0} vs {0}", count);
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

    public void SetAthleteType(string athleteType)
    {
        NetworkHandler.Instance.NowLobby.SetData("AthleteType", athleteType);
        AthleteDraftButton.Focused = athleteType == "Draft";
        AthleteEqualButton.Focused = athleteType == "Equal";
        AthleteDraftInfo.SetActive(athleteType == "Draft");
        AthleteEqualInfo.SetActive(athleteType == "Equal");
    }

    public void SetAthleteTypeDesc()
    {
        if (NetworkHandler.Instance.NowLobby.GetData("AthleteType") == "Draft")
            SetDesc("multiplayer.1v1.desc.athlete.draft");
        else
            SetDesc("multiplayer.1v1.desc.athlete.equal");
    }

    public void SetAttack()
    {
        SetAttack(AttackField.text);
    }

    public void SetDefence()
    {
        SetDefence(DefenceField.text);
    }

    public void SetAttack(string attack)
    {
        // The text must parse as an integer, and it is clamped to 1..100 before being stored and
        // echoed into the field: "150" becomes "100" and "0" becomes "1".
        string FixedAttack = string.Format("{0}", Mathf.Clamp(int.Parse(attack), 1, 100));
        NetworkHandler.Instance.NowLobby.SetData("Attack", FixedAttack);
        AttackField.SetTextWithoutNotify(FixedAttack);
    }

    public void SetDefence(string defence)
    {
        string FixedDefence = string.Format("{0}", Mathf.Clamp(int.Parse(defence), 1, 100));
        NetworkHandler.Instance.NowLobby.SetData("Defence", FixedDefence);
        DefenceField.SetTextWithoutNotify(FixedDefence);
    }

    /// <summary>
    /// Latches after the first successful Run so that repeated clicks cannot start a second server.
    /// </summary>
    private bool StartRun = false;
    public void Run()
    {
        if (!AllReady()) return;
        if (StartRun) return;

        StartRun = true;

        SteamId targetID = 0;
        CustomLogoData targetLogo = default(CustomLogoData);
        string targetName = "";
        var handler = NetworkHandler.Instance;

        // The lobby is closed to new joins before the opponent is chosen, so the member list
        // cannot grow during the start.
        handler.NowLobby.SetJoinable(false);
        foreach (var member in handler.NowLobby.Members)
        {
            // The first member who is not the owner becomes the opponent, and that guest's
            // published team name and logo are used for the red team.
            if (member.Id != handler.NowLobby.Owner.Id)
            {
                targetID = member.Id;
                targetLogo = new CustomLogoData(Convert.FromBase64String(handler.NowLobby.GetMemberData(member, "TeamSymbol")));
                targetName = handler.NowLobby.GetMemberData(member, "TeamName");
                break;
            }
        }

        RunServer(targetID.Value, targetLogo, targetName, false);
    }

    /// <summary>
    /// Builds the match in the global store. The insertion order matters because later code reads
    /// entries by type and index: TodayData 0 and TeamInfo 0 are the host's, and TodayData 1 and
    /// TeamInfo 1 are the opponent's.
    /// </summary>
    public void RunServer(ulong? steamID, CustomLogoData teamLogo, string teamName, bool isLocal)
    {
        // Init data
        Store.Global.Add(new PatchOrderData());
        Store.Global.Add(new NameData());

        // The host's day data; the opponent's copy is added further down with the same facility
        // settings.
        TodayData Data = new TodayData(0, TodayData.FirstSeason);
        Data.IsPlayTutorial = true;
        Data.PlayerCount = int.Parse(NetworkHandler.Instance.NowLobby.GetData("PlayerCount"));
        Data.Facility.MaxStrategy = 3;
        Data.Facility.CanUseComboStrategy = true;
        Data.Facility.CanUseDistanceStrategy = true;

        Store.Global.Add(Data);
        Store.Global.Add(new ChampionPatch());

        // Host team, built from the local profile and stamped with the local Steam ID; it becomes
        // the blue team in the schedule.
        Store.Global.Add(new TeamInfo()
        {
            Symbol = -1,
            CustomLogo = CommonStore.Data.TeamLogo,
            Hair = CommonStore.Data.CoachHair,
            NameKey = CommonStore.Data.TeamName,
            UseKey = true,
            LastPlayer = SteamClient.SteamId.Value
        });

        // Opponent team from the guest's published data. No hair is set here, unlike the host's
        // team.
        Store.Global.Add(new TeamInfo()
        {
            Symbol = -1,
            CustomLogo = teamLogo,
            NameKey = teamName,
            UseKey = true,
            LastPlayer = steamID
        });

        Store.Global.Add(new TodayData(0, TodayData.FirstSeason) { 
            IsPlayTutorial = true, 
            PlayerCount = int.Parse(NetworkHandler.Instance.NowLobby.GetData("PlayerCount")),
            CoachName = "",
            CoachHair = 1
        });

        // The second TodayData added above is fetched by index so it gets the same three-strategy
        // limit and strategy flags as the host's.
        var Data2 = Store.Global.Get<TodayData>(1);
        Data2.Facility.MaxStrategy = 3;
        Data2.Facility.CanUseComboStrategy = true;
        Data2.Facility.CanUseDistanceStrategy = true;

        // 싱글매치전 관련 코드
        Store.Global.Add(new MultiplayData()
        {
            Type = MultiplayType.SingleMatch,
            SingleMatch = new SingleMatchConfig()
            {
                IsDraft = NetworkHandler.Instance.NowLobby.GetData("AthleteType") == "Draft"
            }
        });

        // With "Total" the default initialised selection is used; with "Custom" it is replaced
        // wholesale by the JSON the host stored under UsingChamp.
        UsingChampData usingData = new UsingChampData();
        usingData.Init();
        if (NetworkHandler.Instance.NowLobby.GetData("ChampionUseType") == "Custom")
        {
            usingData = JsonConvert.DeserializeObject<UsingChampData>(NetworkHandler.Instance.NowLobby.GetData("UsingChamp"));
        }

        Store.Global.Get<PatchOrderData>(0).SetInMulti(usingData);

        // Each champion entry in the custom balance is applied in turn to the single ChampionPatch
        // added earlier.
        if (NetworkHandler.Instance.NowLobby.GetData("ChampionBalanceType") == "Custom")
        {
            BalanceChampData balanceData = BalanceChampData.FromBase64(NetworkHandler.Instance.NowLobby.GetData("BalanceChamp"));
            foreach (var patch in balanceData.Champions)
            {
                Store.Global.Get<ChampionPatch>(0).ApplyPatch(patch);
            }
        }

        // Equal mode: both teams receive four athletes with identical Attack and Defence,
        // converted by ExpValue.ByStatValue, a random look and first-team status.
        if (!Store.Global.Get<MultiplayData>(0).SingleMatch.IsDraft)
        {
            int Attack = int.Parse(NetworkHandler.Instance.NowLobby.GetData("Attack"));
            int Defence = int.Parse(NetworkHandler.Instance.NowLobby.GetData("Defence"));

            for (int i = 0; i < 4; i++)
            {
                Athlete a = new Athlete(true, new AthleteStat()
                {
                    Attack = ExpValue.ByStatValue(Attack),
                    Defence = ExpValue.ByStatValue(Defence),
                    Exp = new List<ChampionExp>()
                });
                a.Look = AthleteLooks.CreateRandom(HairConfig);
                var Athlete = a;
                Store.Global.Add(Athlete);
                Store.Global.Get<TeamInfo>(0).AddAthlete(Athlete);
                Athlete.ChangeBelong(AthleteBelong.FirstTeam);
            }

            // Same construction for the opponent's team at index 1.
            for (int i = 0; i < 4; i++)
            {
                Athlete a = new Athlete(true, new AthleteStat()
                {
                    Attack = ExpValue.ByStatValue(Attack),
                    Defence = ExpValue.ByStatValue(Defence),
                    Exp = new List<ChampionExp>()
                });
                a.Look = AthleteLooks.CreateRandom(HairConfig);
                var Athlete = a;
                Store.Global.Add(Athlete);
                Store.Global.Get<TeamInfo>(1).AddAthlete(Athlete);
                Athlete.ChangeBelong(AthleteBelong.FirstTeam);
            }
        }
        else
        {
            int PlayerCount = int.Parse(NetworkHandler.Instance.NowLobby.GetData("PlayerCount"));
            // The draft pool holds two squads' worth of athletes: team size plus one, or plus two
            // for 4v4, times two. For example, 4v4 gives 6 × 2 = 12 athletes, 3v3 gives 8 and 2v2
            // gives 6.
            int TeamCount = (PlayerCount == 4) ? PlayerCount + 2 : PlayerCount + 1;

            int AthleteLevel = int.Parse(NetworkHandler.Instance.NowLobby.GetData("AthleteLevel"));

            for (int i = 0; i < TeamCount * 2; i++)
            {
                // Pool athletes are added to the store without a team; CreateAthlete receives 99
                // for each one.
                Store.Global.Add(AthleteConfig[AthleteLevel - 1].CreateAthlete(99));
            }
        }

        // The host's team plays blue and the opponent plays red; the win count and team size come
        // from the same lobby keys shown to the guest.
        Store.Global.Add(new MatchSchedule()
        {
            BlueTeam = Store.Global.Get<TeamInfo>(0),
            RedTeam = Store.Global.Get<TeamInfo>(1),
            NeedWin = int.Parse(NetworkHandler.Instance.NowLobby.GetData("NeedWin")),
            PlayerCount = int.Parse(NetworkHandler.Instance.NowLobby.GetData("PlayerCount")),
            MatchInfoKey = "match.practice"
        });

        // Every champion for both sides: the server's ban/pick and pool read TodayData(0).
        Data.Patch = Data2.Patch = 99;

        StartCoroutine(RunRoutine(isLocal));
    }

    private IEnumerator RunRoutine(bool isLocal)
    {
        NetworkHandler Handler = NetworkHandler.Instance;
        // The server is opened before StartGame; the routine then polls each frame until at least
        // one client socket has connected.
        Handler.OpenServer(isLocal);

        StartGame();

        while (Handler.SocketManager.Connected.Count < 1) yield return null;

        // A fixed two-second pause follows the connection before any data is sent.
        yield return new WaitForSeconds(2f);

        // RunCount is stored as a decimal string and is parsed, incremented and written back.
        Handler.NowLobby.SetData("RunCount", string.Format("{0}", int.Parse(Handler.NowLobby.GetData("RunCount")) + 1));

        var SceneName = Store.Global.Get<MultiplayData>(0).SingleMatch.IsDraft ? "SingleMatchDraftScene" : "MatchScene";
        // The host is always player 0, and the first connected socket is given the client's player
        // index.
        NetworkHandler.PlayerIndex = 0;

        Handler.SetClientPlayerIndex(Handler.SocketManager.Connected[0].Id);
        MatchFlowHandler.Instance.InitMatchFlow();
        // The store is sent before the scene change, so player 1 receives the full match data
        // before being told which scene to load. The host then loads the same scene.
        Handler.SendToPlayer(1, new StoreSyncPacket() { Data = Store.Global.Data });
        Handler.SendToPlayer(1, new ChangeScenePacket() { SceneName = SceneName });
        SceneManager.LoadScene(SceneName);
    }
}
