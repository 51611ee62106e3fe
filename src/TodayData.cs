/*
 * Holds one player's saved game state (gold, calendar, items, item making, recruit slots,
 * sponsors, news and season stats) and runs the day-by-day simulation. The static ToNext moves the
 * calendar kept on record 0 forward and calls ProcessDay for each new day. ProcessDay runs
 * CommonProcessDay once on record 0 and then PersonalProcessDay on every record. Each day's plan
 * is a flag word in Days: the low three bits give the base kind of day and the higher bits mark
 * events. In most actions a client changes its local copy and sends a request packet, while the
 * server or single player does the full work and broadcasts sync packets.
 */
using System.Collections.Generic;
using System.Linq;
using TFM;
using UnityEngine;

[System.Serializable]
public class TodayData : Savable {
    /// <summary>
    /// Starts the calendar at day 1 of the given season on patch 1. It fills the name pool with
    /// every name index and shuffles it, so PublishName hands out each name once in random order.
    /// It then creates four recruit slots and three making slots.
    /// </summary>
    public TodayData(int gold, int season = FirstSeason) {
        Time = new SeasonTime(season, 1);
        Gold = gold;
        Patch = 1;
        for (int i = 0, e = I18n.Info.NameCount; i < e; i++) {
            RemainNames.Add(i);
        }
        // The shuffle matters because PublishName takes indices from the end of this list; without
        // it, names would come out in descending index order.
        default(UnityRandom).Shuffle(RemainNames);
        for (int i = 0; i < 4; i++) {
            Recruits.Add(new RecruitInfo());
        }
        for (int i = 0; i < 3; i++) {
            Makings.Add(new ItemMaking());
        }
        NowSeasonStat = new ConditionStat();
    }
    /// <summary>
    /// Days has 49 entries so Time.Day from 1 to 48 indexes it directly; index 0 stays unused by
    /// the schedule.
    /// </summary>
    public int TodayType => Days[Time.Day];
    /// <summary>
    /// On day 1 this reads Days[0], which StartSeason never writes, so it keeps its initial 0 and
    /// never counts as yesterday's LastDay.
    /// </summary>
    public int YesterdayType => Days[(Time.Day - 1)];

    /// <summary>
    /// Maps the team size to a ban-pick rule: 2 players gives 0 and 3 players gives 1. Larger teams
    /// get 2 while the current patch has fewer than 30 champions and 3 from 30 on, so at 4 players
    /// a patch with 29 champions still uses rule 2.
    /// </summary>
    public int BanpickRule {
        get {
            if (PlayerCount == 2) {
                return 0;
            }
            if (PlayerCount == 3) {
                return 1;
            }
            if (Store.Global.Config.Game.GetChampionsByPatch(Patch).Count < 30) {
                return 2;
            }
            return 3;
        }
    }
    public const int FirstSeason = 2021;
    /// <summary>
    /// The setter is private, but StartGame gives every other record the same object as record 0.
    /// ToNext changes first.Time.Day through this property, which only compiles for a reference
    /// type, so one change of day reaches all records.
    /// </summary>
    public SeasonTime Time { get; private set; }
    public int Gold;
    public string CoachName;
    public int CoachHair;
    public int PlayerCount = 2;
    public int Patch;
    public bool IsPlayTutorial;
    public SeasonResult LastResult;
    public List<News> News = new List<News>();
    public List<News> NewsAll = new List<News>();
    public ConditionStat PreSeasonStat;
    public ConditionStat NowSeasonStat;
    public bool SeeEnding;
    public List<Sponser> Sponsers = new List<Sponser>();
    public FacilityInfo Facility = new FacilityInfo();
    /// <summary>
    /// 0 챔피언, 1 룬, 2 유틸리티, 3 쐐기
    /// </summary>
    public List<int>[] Items = new List<int>[] {
        new List<int>{0},
        new List<int>{0},
        new List<int>{0},
        new List<int>{0},
    };
    /// <summary>
    /// For each of the four item types, this finds the config entry of the equipped item id and
    /// collects the Data of all its options into one list. It reads the record stored under ID in
    /// the global store and that record's Config, not this instance's fields.
    /// </summary>
    public List<ItemOptionConfig> Buffs {
        get {
            var data = Store.Global.Get<TodayData>(ID);
            var r = new List<ItemOptionConfig>();
            for (int i = 0; i < 4; i++) {
                // Equip[i] is used as an index into Config.Items[i], so each equipped id must be a
                // valid position in that type's item list; the default id 0 matches the 0 that
                // every Items list starts with.
                r.AddRange(Store.Global.Get<TodayData>(ID).Config.Items[i][data.Equip[i]].Options.Select(s => s.Data));
            }
            return r;
        }
    }
    /// <summary>
    /// One equipped item id per item type, with the same four types as Items; ChangeEquip only
    /// accepts ids already present in the matching Items list.
    /// </summary>
    public int[] Equip = new int[4];
    public int[] Materials = new int[4];
    public int RemainActivity;
    public int StreamingCount;
    public int RemainSimulation;
    public int WarnSalaryDay;
    public int AfterStart;
    /// <summary>
    /// A pool of name indices not yet in use; PublishName takes from the end and UnpublishName puts
    /// returned indices at the front.
    /// </summary>
    readonly List<int> RemainNames = new List<int>();
    public List<TeamInfo> Worlds = new List<TeamInfo>();
    public List<RecruitInfo> Recruits = new List<RecruitInfo>();
    public List<ItemMaking> Makings = new List<ItemMaking>();
    /// <summary>
    /// 요일에 따른 일정.
    /// </summary>
    public int[] Days = new int[49];
    public int StatLevel;
    public int ExpLevel;
    public int EventLast;
    public List<(int, int)> ItemGet = new List<(int, int)>();

    /// <summary>
    /// 15시 18시 21시 중 하나
    /// </summary>
    public int Hour;
    public int Minute;

    /// <summary>
    /// true가 되고 이기면 인터뷰 기사 1개 생성
    /// </summary>
    bool DoneWinInterview;
    /// <summary>
    /// true가 되고 지면 인터뷰 기사 1개 생성
    /// </summary>
    bool DoneLoseInterview;
    /// <summary>
    /// 어제 밴된 거 내일 사용할 수 없음
    /// </summary>
    public string GlobalBan;

    /// <summary>
    /// Not saved with the rest of the record; Init must run after construction or loading, or every
    /// method that reads Config will fail.
    /// </summary>
    [System.NonSerialized]
    Config Config; // 트랜스되는 것이 아님

    /// <summary>
    /// Counts the qualifying league days seen by HandleLeagueNews; it resets to 0 each time a
    /// league report is written.
    /// </summary>
    int LastNewsTime;

    /// <summary>
    /// HandleLeagueNews only writes league reports when this holds picture bytes, and passes them
    /// to each LeagueNews it creates.
    /// </summary>
    public byte[] HousePicture;

    public void LeagueEnd() {
        NowSeasonStat.LeagueEnd = true;
        NetworkHandler.Instance.BroadcastToClient(new SyncSponserPacket {
            ID = ID,
            Sponsers = Sponsers,
            NowSeasonStat = NowSeasonStat
        });
    }

    /// <summary>
    /// ApplyMatch, ApplyGame and LeagueEnd each update the season stats and then broadcast the
    /// sponsors together with those stats, because sponsor conditions are checked against
    /// NowSeasonStat and clients need both to show sponsor progress.
    /// </summary>
    public void ApplyMatch(int winSet, int loseSet) {
        NowSeasonStat.ApplyMatch(winSet, loseSet);
        NetworkHandler.Instance.BroadcastToClient(new SyncSponserPacket {
            ID = ID,
            Sponsers = Sponsers,
            NowSeasonStat = NowSeasonStat
        });
    }

    public void ApplyGame(int kill, int death, List<string> pick) {
        NowSeasonStat.ApplyGame(kill, death, pick);
        NetworkHandler.Instance.BroadcastToClient(new SyncSponserPacket {
            ID = ID,
            Sponsers = Sponsers,
            NowSeasonStat = NowSeasonStat
        });
    }

    #region 시간에 따른 일들
    /// <summary>
    /// 모든 TodayData에 사용.
    /// </summary>
    public static void ToNext() {
        // Only record 0's calendar is advanced; the other records share its Time and Days objects
        // after StartGame, so their TodayType follows along.
        var first = Store.Global.Get<TodayData>(0);
        // Runs at least one day, then keeps going while the new day's base type is None. Empty
        // days are therefore processed one after another in a single call, and the call stops on
        // the first day with a scrim, league or last-day entry. Day 48 goes through ToNextSeason,
        // which sets day 1 and does that day's processing itself.
        do {
            if (first.Time.Day == 48) {
                ToNextSeason(); // Day는 1로 바뀜
            } else {
                first.Time.Day++;
                first.Time.Run = 0;
                NetworkHandler.Instance.BroadcastToClient(
                    new SyncDayPacket {Time = first.Time});
                ProcessDay();
            }
        } while ((first.TodayType & 7) == (int) DayType.None);
        // Saves once, after all the days skipped in this call have been processed.
        Store.Global.SaveFile();
    }

    /// <summary>
    /// 첫번째 TodayData에서만 사용, 다른 유저와 동기화를 맞춤. 매치 처리 등 
    /// </summary>
    public static void ProcessDay() {
        // The common step runs before any personal step, so each player's processing already sees
        // today's global ban, patch and team updates.
        Store.Global.Get<TodayData>(0).CommonProcessDay();
        foreach (var today in Store.Global.GetAll<TodayData>()) {
            today.PersonalProcessDay();
        }
    }

    #endregion

    #region ItemMaking

    /// <summary>
    /// Sets how much of one material type a making slot will use. Out-of-range slots or types and
    /// slots that are not idle are ignored.
    /// </summary>
    public void SetMakingUsed(int slot, int type, int used) {
        if (slot < 0 || slot >= Makings.Count) return;
        if (type < 0 || type >= Makings[slot].Used.Length) return;
        if (Makings[slot].State != MakingState.None) return;
        // With the clamp, each material type in a slot uses between 0 and 20 units, so -3 becomes
        // 0 and 25 becomes 20.
        Makings[slot].Used[type] = Mathf.Clamp(used, 0, 20);
        if (NetworkHandler.Instance.State == NetworkConnectState.Client) {
            NetworkHandler.Instance.SendToServer(new SetMakingUsedPacket
                {Slot = slot, Type = type, Used = used});
        }
    }

    /// <summary>
    /// Clears every material amount of the slot to 0 whatever its making state, and on a client
    /// asks the server to do the same.
    /// </summary>
    public void ResetMaterial(int slot) {
        if (slot < 0 || slot >= Makings.Count) return;
        var m = Makings[slot];
        for (int i = 0; i < m.Used.Length; i++) {
            m.Used[i] = 0;
        }
        if (NetworkHandler.Instance.State == NetworkConnectState.Client) {
            NetworkHandler.Instance.SendToServer(new ResetMaterialPacket {Slot = slot});
        }
    }

    /// <summary>
    /// Starts an item making from the slot's planned amounts. Any shortfall of owned materials is
    /// bought with gold, and the work needed equals the total units used. Nothing happens if all
    /// amounts are zero or the gold is not enough.
    /// </summary>
    public void StartMaking(int slot) {
        if (slot < 0 || slot >= Makings.Count) return;
        int[] han = Materials;
        var max = Makings[slot];
        int gold = 0;
        var totalCount = max.Used[0] + max.Used[1] + max.Used[2] + max.Used[3];
        if (totalCount == 0) {
            return;
        }
        // Only the shortfall is paid, at 10 − EquipCost gold per unit. Example: Used {5,0,3,0},
        // Materials {2,0,5,0} and EquipCost 2 give a shortfall of 3 + 0 + 0 + 0 units, so 3 × 8 =
        // 24 gold, with 8 units of work.
        for (int i = 0; i < max.Used.Length; i++) {
            gold += (10 - Facility.EquipCost) *
                    Mathf.Max(0, max.Used[i] - han[i]);
        }
        if (Gold < gold) {
            return;
        }
        AddGold(-gold);
        max.State = MakingState.Making;
        max.TotalWork = totalCount;
        max.RemainWork = totalCount;
        // The server decides the result when making starts and keeps its (type, id) in Result, so
        // CreateItem in a networked game hands out this stored item instead of rolling again.
        if (NetworkHandler.Instance.State == NetworkConnectState.Server) {
            var made = max.Make(Config);
            max.Result = ((int) made.Type, made.ID);
        }
        if (NetworkHandler.Instance.State == NetworkConnectState.Client) {
            NetworkHandler.Instance.SendToServer(new StartMakingPacket {Slot = slot});
        }
        // Each owned stock drops by the amount used, with a floor of 0 for the part bought with
        // gold. In the example above, 2 − 5 becomes 0 and 5 − 3 leaves 2.
        for (int i = 0; i < 4; i++) {
            Materials[i] = Mathf.Max(0, Materials[i] - max.Used[i]);
            NetworkHandler.Instance.BroadcastToClient(new SyncMaterialPacket {ID = ID, Index = i, Count = Materials[i]});
        }
        NetworkHandler.Instance.BroadcastToClient(new SyncMakingPacket {
            ID = ID,
            Makings = Makings
        });
    }

    /// <summary>
    /// Collects a finished item from a slot. It returns whether the item was already owned and its
    /// config, or (false, null) when the slot is out of range or not Done.
    /// </summary>
    public (bool, ItemConfig) CreateItem(int slot) {
        if (slot < 0 || slot >= Makings.Count) {
            return (false, null);
        }
        ItemMaking m = Makings[slot];
        if (m.State != MakingState.Done) {
            return (false, null);
        }
        // In a networked game the item comes from the result the server stored when making
        // started; otherwise it is rolled now from the slot's materials.
        var config = NetworkHandler.Instance.State.IsInGame()
            ? Config.Items[m.Result.Item1][m.Result.Item2]
            : m.Make(Config);
        var containsItem = Items[(int) config.Type].Contains(config.ID);
        m.State = MakingState.Wait;
        // The client marks the slot as waiting and asks the server; it does not change its own
        // item lists, which arrive later through sync packets.
        if (NetworkHandler.Instance.State == NetworkConnectState.Client) {
            NetworkHandler.Instance.SendToServer(new CreateItemPacket {Slot = slot});
            return (containsItem, config);
        }
        // A duplicate is turned into gold equal to the item's price and the method returns at
        // once; only a new item publishes GetItemEvent and gets added to Items and ItemGet.
        if (containsItem) {
            AddGold((int) config.Price);
            return (containsItem, config);
        } else {
            EventHandler.Publish(new GetItemEvent {
                Type = (int) config.Type,
                ID = config.ID,
                Level = config.Level
            });
        }
        Items[(int) config.Type].Add(config.ID);
        ItemGet.Add(((int) config.Type, config.ID));
        NetworkHandler.Instance.BroadcastToClient(new SyncMakingPacket {ID = ID, Makings = Makings});
        NetworkHandler.Instance.BroadcastToClient(new SyncItemPacket {ID = ID, Items = Items, ItemGet = ItemGet});
        return (containsItem, config);
    }
    #endregion

    /// <summary>
    /// Grants an item by type and id; an item already owned is ignored entirely, with no news or
    /// event. It can add an equip news entry, publishes GetItemEvent, records the pair in ItemGet
    /// and broadcasts the new item lists.
    /// </summary>
    public void AddItem(int type, int id, bool addNews = true) {
        if (Items[type].Contains(id)) return;
        var name = Config.Items[type][id].Key;
        if (addNews) {
            AddNews(new News(Time, "news.equip.title",
                new Dictionary<string, string> {
                    {"name", name}
                }, "news.equip.contents", new Dictionary<string, string> {
                    {"name", name}
                }));
        }
        EventHandler.Publish(new GetItemEvent {
            Type = type,
            ID = id,
            Level = Config.Items[type][id].Level
        });
        Items[type].Add(id);
        if (ItemGet == null) {
            ItemGet = new List<(int, int)>();
        }
        ItemGet.Add((type, id));
        NetworkHandler.Instance.BroadcastToClient(new SyncItemPacket {ID = ID, Items = Items, ItemGet = ItemGet});
    }

    /// <summary>
    /// Removes one (type, id) pair from ItemGet. A client only forwards the request when the pair
    /// was actually there.
    /// </summary>
    public void RemoveItemGet(int type, int id) {
        if (ItemGet.Contains((type, id))) {
            ItemGet.Remove((type, id));
        } else {
            return;
        }
        if (NetworkHandler.Instance.State == NetworkConnectState.Client) {
            NetworkHandler.Instance.SendToServer(new RemoveItemGetPacket {ID = id, Type = type});
        }
    }

    /// <summary>
    /// Equips an owned item. The type must index both Items and Equip, and the id must already be
    /// in that type's list; otherwise nothing changes.
    /// </summary>
    public void ChangeEquip(int type, int id) {
        if (type < 0 || type >= Items.Length || type >= Equip.Length) {
            return;
        }
        if (!Items[type].Contains(id)) {
            return;
        }
        Equip[type] = id;
        if (NetworkHandler.Instance.State == NetworkConnectState.Client) {
            NetworkHandler.Instance.SendToServer(new ChangeEquipPacket {ID = id, Type = type});
        }
    }
    
    #region 선수 모집

    /// <summary>
    /// Starts a recruit search in one slot, using the slot's current tab. The slot index is checked
    /// against the facility's recruit limit, not against the four slots created in the constructor.
    /// The search costs the tab's upgraded cost and runs for its upgraded term in days.
    /// </summary>
    public void TryRecruit(int idx) {
        if (idx < 0 || idx >= Facility.RecruitLimit) {
            return;
        }
        var recruit = Recruits[idx];
        var data = Store.Global.Config.Recruits[recruit.Tab];
        if (Gold < data.UpgradedCost) {
            return;
        }
        // RecruitUsable is a bit mask with one bit per tab, so tab 2 needs bit value 4 set.
        if ((Facility.RecruitUsable & (1 << recruit.Tab)) == 0) {
            return;
        }
        AddGold(-data.UpgradedCost);
        recruit.NowState = RecruitInfo.State.Progress;
        recruit.Wait = data.UpgradedTerm;
        recruit.Type = data.Name;
        // The client has already charged the cost and marked the slot as in progress; only the
        // server creates the athlete, using record 0's patch, and broadcasts it.
        if (NetworkHandler.Instance.State == NetworkConnectState.Client) {
            NetworkHandler.Instance.SendToServer(new TryRecruitPacket {Idx = idx, Tab = recruit.Tab});
            return;
        }
        recruit.Result = data.CreateAthlete(Store.Global.Get<TodayData>(0).Patch);
        NetworkHandler.Instance.BroadcastToClient(new SyncRecruitPacket {
            Recruits = Recruits,
            ID = ID
        });
    }

    /// <summary>
    /// Drops a finished or pending recruit from a slot that holds a result and frees the slot. On
    /// the server, the athlete's name goes back to the shared pool on record 0 so it can be handed
    /// out again.
    /// </summary>
    public void RemoveRecruit(int idx) {
        if (idx < 0 || idx >= Facility.RecruitLimit) {
            return;
        }
        var recruit = Recruits[idx];
        if (recruit.Result == null) {
            return;
        }
        recruit.NowState = RecruitInfo.State.Empty;
        if (NetworkHandler.Instance.State == NetworkConnectState.Client) {
            recruit.Result = null;
            NetworkHandler.Instance.SendToServer(new RemoveRecruitPacket {Idx = idx});
            return;
        }
        // Names come from record 0's pool, so they have to go back to that pool as well.
        Store.Global.Get<TodayData>(0).UnpublishName(recruit.Result.Name);
        recruit.Result = null;
        NetworkHandler.Instance.BroadcastToClient(new SyncRecruitPacket {
            Recruits = Recruits,
            ID = ID
        });
    }

    /// <summary>
    /// Signs the athlete found in a slot. The roster must be below the facility limit, today must
    /// carry the RecruitPeriod flag, the slot must be in the Result state and the gold must cover
    /// the athlete's salary. The server pays the salary, stores the athlete, adds it to the team
    /// and clears the slot.
    /// </summary>
    public void Recruit(int idx) {
        if (idx < 0 || idx >= Facility.RecruitLimit) {
            return;
        }
        var recruit = Recruits[idx];
        var teamInfo = Store.Global.Get<TeamInfo>(ID);
        // The roster counts as full only at exactly AthleteLimit athletes.
        if (Facility.AthleteLimit == teamInfo.Athletes.Count) {
            return;
        }
        if ((TodayType & (int) DayType.RecruitPeriod) == 0) {
            return;
        }
        if (recruit.NowState != RecruitInfo.State.Result) {
            return;
        }
        if (Gold < recruit.Result.Salary) {
            return;
        }
        recruit.NowState = RecruitInfo.State.Empty;
        // The client only empties the slot and sends the request; the salary, the new athlete and
        // the slot reset reach it through the server's packets.
        if (NetworkHandler.Instance.State == NetworkConnectState.Client) {
            NetworkHandler.Instance.SendToServer(new RecruitPacket {Idx = idx});
            return;
        }
        AddGold(-recruit.Result.Salary);
        Store.Global.AddFirst(recruit.Result);
        NetworkHandler.Instance.BroadcastToClient(new AddAthletePacket {
            ID = recruit.Result.ID,
            Athlete = recruit.Result
        });
        teamInfo.AddAthlete(recruit.Result);
        if (!NetworkHandler.Instance.State.IsInGame())
            EventHandler.Publish(new RecruitEvent {
                ID = recruit.Result.ID,
            });
        recruit.Result = null;
        NetworkHandler.Instance.BroadcastToClient(new SyncRecruitPacket {
            Recruits = Recruits,
            ID = ID
        });
    }

    #endregion

    /// <summary>
    /// Returns a name key of the form backtick plus index, for example "`17", taken from the end of
    /// the shuffled pool. When the pool is empty it picks a random index, so names can then repeat.
    /// </summary>
    public string PublishName() {
        if (RemainNames.Count == 0) {
            return $"`{Random.Range(0, I18n.Info.NameCount)}";
        }
        var idx = RemainNames[RemainNames.Count - 1];
        RemainNames.RemoveAt(RemainNames.Count - 1);
        return $"`{idx}";
    }

    /// <summary>
    /// Expects a key built by PublishName: the first character is skipped and the rest parsed as an
    /// int, so any other text makes int.Parse throw.
    /// </summary>
    public bool IsUnpublishedName(string s) {
        var idx = int.Parse(s.Substring(1));
        return RemainNames.Contains(idx);
    }

    /// <summary>
    /// The returned index goes to the front of the pool, while PublishName takes from the end, so
    /// returned names are handed out only after all the others.
    /// </summary>
    public void UnpublishName(string s) {
        var idx = int.Parse(s.Substring(1));
        RemainNames.Insert(0, idx);
    }

    /// <summary>
    /// Starts the first season on record 0, gives every other record the same Time and Days
    /// objects, and runs day 1's processing. Afterwards every athlete of a team with UseKey set is
    /// placed on the first team.
    /// </summary>
    public static void StartGame() {
        // 첫번째 TodayData 아래서 한번만 호출됨
        Store.Global.Get<TodayData>(0).StartSeason();
        foreach (var savable in Store.Global.GetAll<TodayData>().Skip(1)) {
            // These are reference assignments, which ToNext, TodayType and HandleWorlds rely on:
            // one change to record 0's calendar or schedule reaches every record.
            savable.Time = Store.Global.Get<TodayData>(0).Time;
            savable.Days = Store.Global.Get<TodayData>(0).Days;
        }
        ProcessDay();
        foreach (var teamInfo in Store.Global.Query<TeamInfo>(t => t.UseKey))
        foreach (var athlete in teamInfo.Athletes) {
            athlete.Belong = AthleteBelong.FirstTeam;
        }
    }

    /// <summary>
    /// 그날 경기를 해야하는 팀 선정 및 그에 따라 날짜에 맞는 요일 변환
    /// </summary>
    public void StartSeason() {
        // Builds this season's competitions and schedules first, then lays out all 48 days. The
        // layout has a recruit week, the first league half, a week of scrims and recruiting, the
        // second half, the finals and, in single player, the Worlds week. Event flags are added on
        // top of that layout.
        InitLeague();
        EventLast = 0;
        var gamePlus = Store.Global.Get<GamePlusData>(0);
        // Without a game-plus record the term is taken from the value 1.
        var patchTerm = (PatchTerm) ((int?) gamePlus?.Term ?? 1);
        // Days 1 to 6 are the pre-season recruit period and replace whatever the previous season
        // left there.
        for (int i = 1; i <= 6; i++) {
            Days[i] = (int) DayType.RecruitPeriod;
        }
        // Only in the first season of a game without a game-plus record: day 2 also gets a
        // practice match against team 0, matching the practice news that HandleTutorial posts on
        // day 2.
        if (Time.Season == FirstSeason && Store.Global.Get<GamePlusData>(0) == null) // 첫 시즌 튜터리얼
        {
            Days[2] |= (int) DayType.League;
            Store.Global.Add(new MatchSchedule {
                Round = 0,
                BlueTeam = null,
                RedTeam = Store.Global.Get<TeamInfo>(0),
                Date = new SeasonTime(FirstSeason, 2),
                NeedWin = 1,
                PlayerCount = 2,
                Competition = null,
                MatchInfoKey = "match.practice"
            });
        }
        // One league half is a round robin, so each team plays every other team: 10 teams give 9
        // matches per round.
        int teamMatch =
            Store.Global.Get<TeamInfo>(0).Participating.Teams.Count - 1;
        // With the default of 2 rounds, season equals teamMatch, and each half of the league gets
        // that many days. Example: 10 teams give 9 × 2 / 2 = 9.
        int season = teamMatch * (Store.Global.Get<MultiplayData>(0)?.League?.Round ?? 2) / 2;
        const int from = 7;
        // Worked layout for season 9: league days 7–15, scrims 16–21 (WarnSalaryDay 16), second
        // league half 22–30 (AfterStart 22), scrim 31, None 32–34, LastDay 35, scrim 36 and None
        // 37–47.
        int day = from - 1 + season;
        int endScrim = day + 7;
        AfterStart = endScrim;
        int endRace = endScrim - 1 + season;
        // Here to = 2 × season + 17, so writing Days[to + 1] stays within the 49 entries only
        // while season is at most 15.
        int to = endRace + 5;
        for (int i = from; i <= day; i++) { // 7~(13)
            Days[i] = (int) DayType.League;
        }
        WarnSalaryDay = day + 1;
        for (int i = day + 1; i < endScrim; i++) {
            Days[i] = (int) DayType.Scrim;
        }
        for (int i = endScrim; i <= endRace; i++) {
            Days[i] = (int) DayType.League;
        }
        Days[endRace + 1] = (int) DayType.Scrim;
        for (int i = endRace + 2; i < to; i++) {
            Days[i] = (int) DayType.None;
        }
        Days[to] = (int) DayType.LastDay;
        Days[to + 1] = (int) DayType.Scrim;
        for (int i = to + 2; i < 48; i++) {
            Days[i] = (int) DayType.None;
        }
        // The Worlds block runs only in single player. It is written over the earlier layout, but a
        // league whose LastDay falls on day 35 (10 teams) keeps it.
        if (NetworkHandler.Instance.State == NetworkConnectState.None) {
            // Worlds runs on fixed days: day 35 (a scrim, or the league's LastDay) carrying the
            // WorldsWeek flag, league days 36 to 40, LastDay on 41 and a scrim on 42.
            const int worldsWeek = 35;
            if (Days[worldsWeek] != (int) DayType.LastDay) Days[worldsWeek] = (int) DayType.Scrim;
            Days[worldsWeek] |= (int) DayType.WorldsWeek;
            for (int i = worldsWeek + 1; i <= worldsWeek + 5; i++) {
                Days[i] = (int) DayType.League;
            }
            Days[worldsWeek + 6] = (int) DayType.LastDay;
            Days[worldsWeek + 7] = (int) DayType.Scrim;
        }
        
        // Day 48 is always a scrim day, so the final day of the season is never skipped by ToNext
        // and its patch and contract steps always run.
        Days[48] = (int) DayType.Scrim;
        // Event flags are combined with OR so they keep the base day type in the low three bits.
        Days[1] |= (int) DayType.RecruitStart;
        Days[5] |= (int) DayType.SponserTime;
        Days[from - 1] |= (int) DayType.RecruitEnd;
        Days[from] |= (int) DayType.RosterDeadline;
        Days[day + 1] |= (int) DayType.RecruitStart;
        // With PatchTerm.Rarely there is no patch at the mid-season break. Day 48 still gets
        // PatchPricePre below.
        if (patchTerm != PatchTerm.Rarely) Days[day + 1] |= (int) DayType.PatchPricePre;
        Days[endScrim - 1] |= (int) DayType.RecruitEnd;
        // Days 16–21 in the season-9 example become recruit days again; Recruit checks this flag
        // before signing an athlete.
        for (int i = day + 1; i <= endScrim - 1; i++) {
            Days[i] |= (int) DayType.RecruitPeriod;
        }
        Days[endScrim] |= (int) DayType.RosterDeadline;
        Days[48] |= (int) DayType.PatchPricePre;
        // The meta reports fall in the middle of each league half: in the season-9 example, day 11
        // (7 + 4) and day 26 (22 + 4).
        Days[from + season / 2] |= (int) DayType.MetaPre;
        Days[endScrim + season / 2] |= (int) DayType.MetaEnd;
        if (patchTerm == PatchTerm.Often) {
            Days[from + season / 2] |= (int) DayType.PatchPriceMid;
            Days[endScrim + season / 2] |= (int) DayType.PatchPriceMid;
        }
        NetworkHandler.Instance.BroadcastToClient(new SyncDaysPacket {Days = Days});
    }

    /// <summary>
    /// Must run before use, since Config is not saved. It fills fields that can be null after
    /// loading with their constructor defaults and raises facility values of 0 to 1, starting
    /// RemainActivity at 1 as well.
    /// </summary>
    public override void Init(Config config) {
        Config = config;
        Sponsers ??= new List<Sponser>();
        Items ??= new List<int>[] {
            new List<int>{0},
            new List<int>{0},
            new List<int>{0},
            new List<int>{0},
        };
        Equip ??= new int[4];
        Materials ??= new int[4];
        if (Facility.MaxActivity == 0) {
            Facility.MaxActivity = 1;
            RemainActivity = 1;
        }
        if (Facility.MaxStrategy == 0) {
            Facility.MaxStrategy = 1;
        }
    }

    /// <summary>
    /// Applies a balance patch from the shared ChampionPatch record. With isAddChamp the patch
    /// number also goes up and newly released champions are listed. Every record gets a patch news
    /// entry, but only if something was added or changed.
    /// </summary>
    public void PatchGame(bool isAddChamp) {
        // Multiplayer league settings can turn patches off; without multiplayer data, or without a
        // league in it, patching goes ahead.
        if (!(Store.Global.Get<MultiplayData>(0)?.League?.IsPatch ?? true)) {
            return;
        }
        var list = Store.Global.Get<ChampionPatch>(0).Patch(Config.Game);
        if (isAddChamp) {
            if (Store.Global.Get<MultiplayData>(0)?.League?.AddNewChampion ?? true) {
                Patch++;
                NetworkHandler.Instance.BroadcastToClient(new SyncPatchPacket {
                    Patch = Patch
                });
            }
        }
        // The patch number has already been raised above, so the current Patch gives the champions
        // released in this patch.
        var add = isAddChamp ? Config.Game.GetNowPatched(Patch) : new List<string>(); // 패치 끝난 후라 +1 안해줌
        foreach (var t in list) {
            Store.Global.Get<ChampionPatch>(0).ApplyPatch(t);
        }
        // The patch changes have already been applied at this point; the early return only skips
        // the news and the network soft reset.
        if (add.Count == 0 && list.Count == 0) {
            return;
        }
        foreach (var today in Store.Global.GetAll<TodayData>()) {
            today.AddNews(new PatchNews(Time, add, list));
        }
        Store.Global.SoftResetNetwork();
    }

    /// <summary>
    /// Shorthand for a news entry with the keys "news.&lt;key&gt;.title" and
    /// "news.&lt;key&gt;.contents" and no parameters.
    /// </summary>
    public void AddNews(string key) {
        AddNews(key, new () , new ());
    }
    
    public void AddNews(string key, Dictionary<string, string> titleParam, Dictionary<string, string> contentsParam) {
        var news = new News(Time, "news." + key + ".title", titleParam,
            "news." + key + ".contents", contentsParam);
        AddNews(news);
    }

    /// <summary>
    /// Picks a random reporter index below the size of the reporter table and stores it on the
    /// interview news with the given key and types.
    /// </summary>
    public void AddInterview(string key, List<int> types, TeamInfo enemy) {
        var banGi = I18n.Info.Table.GetSize("news.interview.reporter");
        var random = Random.Range(0, banGi);
        AddNews(new InterviewNews(Time, key, random, types));
    }

    /// <summary>
    /// Removes the oldest entry of News, so at least one must be present; NewsAll keeps it.
    /// </summary>
    public void RemoveNews() {
        News.RemoveAt(0);
        if (NetworkHandler.Instance.State == NetworkConnectState.Client) {
            NetworkHandler.Instance.SendToServer(new RemoveNewsPacket());
        }
    }

    /// <summary>
    /// Every entry goes into News, which RemoveNews takes from the front of, and into NewsAll,
    /// which is only trimmed by ClearPersonalData at the start of a season.
    /// </summary>
    public void AddNews(News news) {
        News.Add(news);
        NewsAll.Add(news);
        NetworkHandler.Instance.BroadcastToClient(
            new AddNewsPacket {
                ID = ID,
                News = news
            });
    }

    #region ProcessDay

    /// <summary>
    /// Runs each day for this player: slots holding an athlete advance that athlete by a day.
    /// Searches in progress count down, and a search reaches Result with NeedCheck set on the day
    /// its wait hits 0, so a wait of 3 ends on the third processed day.
    /// </summary>
    void HandleRecruit() {
        foreach (var r in Recruits) {
            r.Result?.ProcessDay();
            if (r.NowState == RecruitInfo.State.Progress) {
                r.Wait--;
                if (r.Wait == 0) {
                    r.NeedCheck = true;
                    r.NowState = RecruitInfo.State.Result;
                }
            }
        }
        NetworkHandler.Instance.BroadcastToClient(new SyncRecruitPacket {
            ID = ID,
            Recruits = Recruits
        });
    }

    /// <summary>
    /// Each day removes EquipSpeed units from every active making. Example: 8 units of work at
    /// speed 3 leave 5, then 2, then −1, so the item is Done on the third day.
    /// </summary>
    void HandleMaking() {
        foreach (var m in Makings) {
            if (m.State != MakingState.Making) {
                continue;
            }
            m.RemainWork -= Facility.EquipSpeed;
            if (m.RemainWork <= 0) {
                m.State = MakingState.Done;
            }
        }
        NetworkHandler.Instance.BroadcastToClient(new SyncMakingPacket {
            ID = ID,
            Makings = Makings
        });
    }

    /// <summary>
    /// Negative amounts are used for spending; callers check Gold beforehand, as this method sets
    /// no floor.
    /// </summary>
    public void AddGold(int add) {
        Gold += add;
        NetworkHandler.Instance.BroadcastToClient(new SyncGoldPacket {ID = ID, Gold = Gold});
    }

    public void AddMaterial(int idx, int add) {
        Materials[idx] += add;
        NetworkHandler.Instance.BroadcastToClient(new SyncMaterialPacket {ID = ID, Index = idx, Count = Materials[idx]});
    }

    /// <summary>
    /// Updates this team's league rank in the season stats, then checks every sponsor still in
    /// progress. Failed sponsors only produce news. Succeeded ones pay their income, their four
    /// material amounts and an optional item before their news. The sync packet goes out once after
    /// all sponsors are done.
    /// </summary>
    void HandleSponser() {
        var teamInfo = Store.Global.Get<TeamInfo>(ID);
        if (teamInfo.Participating is League league) {
            NowSeasonStat.Rank = league.GetRank(teamInfo);
        }
        foreach (var sponser in Sponsers) {
            if (sponser.State != SponserState.Progress) continue;
            // The condition is evaluated again in the else-if branch; a state other than Failed or
            // Succeed leaves the sponsor in progress.
            if (sponser.Condition.State(ID) == SponserState.Failed) {
                sponser.State = SponserState.Failed;
                AddNews(new News(Time, "news.sponser_failed.title",
                    new Dictionary<string, string> {
                        {"sponser", sponser.Name}
                    }, "news.sponser_failed.contents",
                    new Dictionary<string, string> {
                        {"sponser", sponser.Name}
                    }));
            } else if (sponser.Condition.State(ID) == SponserState.Succeed) {
                sponser.State = SponserState.Succeed;
                AddGold(sponser.Income);
                for (int j = 0; j < 4; j++) {
                    AddMaterial(j, sponser.Materials[j]);
                }
                if (sponser.Item != null) {
                    AddItem(sponser.Item.Type, sponser.Item.ID);
                }
                AddNews(new News(Time, "news.sponser_succeed.title",
                    new Dictionary<string, string> {
                        {"sponser", sponser.Name}
                    }, "news.sponser_succeed.contents",
                    new Dictionary<string, string> {
                        {"sponser", sponser.Name},
                        {"gold", sponser.Income.ToString()},
                    }));
            }
        }
        NetworkHandler.Instance.BroadcastToClient(
            new SyncSponserPacket {
                ID = ID,
                Sponsers = Sponsers,
                NowSeasonStat = NowSeasonStat
            });
    }
    
    /// <summary>
    /// Tutorial news only appears in the first season of a game without a game-plus record, on
    /// fixed days 2, 3, 4, 8, 9 and 10.
    /// </summary>
    void HandleTutorial() {
        if (Time.Season != FirstSeason || Store.Global.Get<GamePlusData>(0) != null) {
            return;
        }
        if (Time.Day == 2) {
            AddNews("tutorial_recruit");
            var teams = Store.Global.Get<TeamInfo>(0).Participating.Teams;
            // Lists the three weakest opponents of team 0's competition by attack plus defence,
            // excluding team 0, as suggested practice partners.
            teams = teams.Where(t => t.ID != 0).OrderBy(t => t.Attack + t.Defence).Take(3).ToList();
            AddNews(new PracticeNews(new SeasonTime(Time.Season, Time.Day), teams));
        }
        if (Time.Day == 3) {
            AddNews("tutorial_equipment");
            AddItem((int) ConfigCommon.ItemType.Item, 1);
        }
        if (Time.Day == 4) {
            AddNews("tutorial_simulation");
        }
        if (Time.Day == 8) {
            AddNews("tutorial_champion_stat");
        }
        if (Time.Day == 9) {
            AddNews("tutorial_team_stat");
        }
        if (Time.Day == 10) {
            AddNews("tutorial_research");
        }
    }

    /// <summary>
    /// Runs on the day after a LastDay and uses LastResult from SetSeasonResult. Teams that played
    /// in the competition get a result event with their rank and won and lost game counts. Prize
    /// gold, items and news follow for first place, second place, most kills and most assists, and
    /// one team can collect several of these.
    /// </summary>
    void GiveReward() {
        var result = LastResult;
        var team = Store.Global.Get<TeamInfo>(ID);
        // The result event is raised only if this team played in the competition that just ended.
        if (result.Competition.Teams.Contains(team)) {
            // Only games whose schedule belongs to the ended competition count; draws, where the
            // scores are equal, count as neither a win nor a loss.
            var matches = Store.Global.Query<GameStat>(g =>
                (g.BlueTeam.ID == ID || g.RedTeam.ID == ID) &&
                g.Schedule?.Competition == result.Competition);
            var n = matches.Count(g => (g.BlueTeam.ID == ID
                && g.BlueScore > g.RedScore) || (g.RedTeam.ID == ID
                && g.RedScore > g.BlueScore));
            var m = matches.Count(g => (g.BlueTeam.ID == ID
                && g.BlueScore < g.RedScore) || (g.RedTeam.ID == ID
                && g.RedScore < g.BlueScore));
            EventHandler.Publish(new LeagueResultEvent {
                ID = ID,
                Level = result.Competition.Info.Level,
                Rank = result.Competition.GetRank(team),
                WinGame = n,
                LoseGame = m
            });
        }
        // Only first and second place also grant an item; the kill and assist prizes give gold
        // only.
        if (result.Winner.ID == ID) {
            AddGold(result.WinnerGold);
            AddItem(result.WinnerItemType, result.WinnerItemID);
            AddNews(new News(Time, "news.win_prize.title",
                new Dictionary<string, string> {
                    {"competition", result.Competition.Info.Name}
                }, "news.win_prize.contents",
                new Dictionary<string, string> {
                    {"competition", result.Competition.Info.Name},
                    {"gold", result.WinnerGold.ToString()},
                }));
        }
        if (result.Second.ID == ID) {
            AddGold(result.SecondGold);
            AddItem(result.SecondItemType, result.SecondItemID);
            AddNews(new News(Time, "news.second_prize.title",
                new Dictionary<string, string> {
                    {"competition", result.Competition.Info.Name}
                }, "news.second_prize.contents",
                new Dictionary<string, string> {
                    {"competition", result.Competition.Info.Name},
                    {"gold", result.SecondGold.ToString()},
                }));
        }
        if (result.MostKill.Team.ID == ID) {
            AddGold(result.KillGold);
            AddNews(new News(Time, "news.kill_prize.title",
                new Dictionary<string, string> {
                    {"competition", result.Competition.Info.Name}
                }, "news.kill_prize.contents",
                new Dictionary<string, string> {
                    {"athlete", result.MostKill.Name},
                    {"competition", result.Competition.Info.Name},
                    {"gold", result.KillGold.ToString()},
                }));
        }
        if (result.MostAssist.Team.ID == ID) {
            AddGold(result.AssistGold);
            AddNews(new News(Time, "news.assist_prize.title", 
                new Dictionary<string, string> {
                    {"competition", result.Competition.Info.Name}
                }, "news.assist_prize.contents",
                new Dictionary<string, string> {
                    {"athlete", result.MostAssist.Name},
                    {"competition", result.Competition.Info.Name},
                    {"gold", result.AssistGold.ToString()},
                }));
        }
    }
    
    /// <summary>
    /// Picks one of three match times with equal chance and always sets minutes to 0.
    /// </summary>
    void SetHourMinute() {
        var r = Random.Range(0, 3);
        if (r == 0) {
            Hour = 15;
            Minute = 0;
            return;
        }
        if (r == 1) {
            Hour = 18;
            Minute = 0;
            return;
        }
        Hour = 21;
        Minute = 0;
    }
    /// <summary>
    /// Carries whole hours out of the minutes: 18:50 plus 25 gives 75 minutes, so Hour becomes 19
    /// and Minute 15. Hour is not wrapped at 24.
    /// </summary>
    public void AddMinute(int minute) {
        Minute += minute;
        Hour += Minute / 60;
        Minute %= 60;
    }

    /// <summary>
    /// Measures the team's strength from its four athletes with the highest attack plus defence. An
    /// empty roster leaves StatLevel and ExpLevel unchanged.
    /// </summary>
    void HandleStatSum() {
        var athletes = new List<Athlete>(Store.Global.Get<TeamInfo>(ID).Athletes).OrderBy(a => -(a.Attack + a.Defence))
            .Take(4);
        if (athletes.Count() == 0) {
            return;
        }
        // Integer average of attack plus defence: sums of 120, 100, 90 and 70 give 380 / 4 = 95.
        // ExpLevel is the best single BestExp among those same athletes.
        StatLevel = athletes.Sum(b => b.Attack + b.Defence) / athletes.Count();
        ExpLevel = athletes.Max(b => b.BestExp);
        NetworkHandler.Instance.BroadcastToClient(new SyncStatSumPacket {
            ID = ID,
            StatLevel = StatLevel,
            ExpLevel = ExpLevel
        });
    }

    /// <summary>
    /// May set a global ban on a day when team 0 has a match. There is no ban when the match
    /// already has an event match attached, when four-player teams would have 12 or fewer
    /// champions, or in 95% of cases. Otherwise one champion from the more-used half is banned for
    /// the day.
    /// </summary>
    void HandleEvent() {
        var match = Store.Global.QuerySingle<MatchSchedule>(s =>
            ((s.BlueTeam?.ID == 0 || s.RedTeam?.ID == 0) &&
                s.Date.Season == Time.Season && s.Date.Day == Time.Day));
        if (match == null) return; // 오늘은 그런일 없으면 empty.
        if (match.EventMatch != null) return;
        var list = Store.Global.Config.Game.GetChampionsByPatch(Patch);
        // Four-player matches with 12 or fewer champions would have too few picks left after a
        // ban.
        if (PlayerCount >= 4 && list.Count <= 12)
            return;
        if (Random.Range(0f, 1f) > 0.05f) return;
        var c = Store.Global.Get<ChampionPatch>(0);
        // Sorts by use count in descending order, so the first half of the list holds the
        // most-used champions.
        list.Sort((l, r) => {
            int l2 = Store.Global.Config.Game.GetChampionIndex(l.Name);
            int r2 = Store.Global.Config.Game.GetChampionIndex(r.Name);
            return c.GetUseCount(r2).CompareTo(c.GetUseCount(l2));
        });
        // With 20 champions, the ban is a random pick among the 10 most used.
        var champ = list.Take(list.Count / 2).ToList().RandomSelect(default(UnityRandom));
        GlobalBan = champ.Name;
        foreach (var t1 in Store.Global.GetAll<TodayData>()) {
            t1.AddNews(new GlobalBanNews(Time, champ.Name));
        }

        NetworkHandler.Instance.BroadcastToClient(new SyncGlobalBanPacket {
            GlobalBan = GlobalBan
        });
    }
    #endregion
    /// <summary>
    /// Shared day processing, run only on record 0. It covers the global ban and match time, team
    /// and athlete updates, patches and meta reports, and raising the league level on day 48 in
    /// networked games.
    /// </summary>
    void CommonProcessDay() {
        // 공통 로직
        GlobalBan = null;
        NetworkHandler.Instance.BroadcastToClient(new SyncGlobalBanPacket {
            GlobalBan = GlobalBan
        });
        SetHourMinute();
        HandleEvent();
        // On an empty day only the ban and match time are updated; teams and athletes are not
        // processed.
        if ((TodayType & 7) == (int)DayType.None) {
            return;
        }
        foreach (var teamInfo in Store.Global.GetAll<TeamInfo>()) {
            teamInfo.ProcessDay();
        }
        foreach (var athlete in Store.Global.GetAll<Athlete>()) {
            athlete.ProcessDay();
        }
        if ((TodayType & (int) DayType.PatchPricePre) != 0) {
            PatchGame(true);
        }
        if ((TodayType & (int) DayType.MetaPre) != 0) {
            AddNews(new MetaReportNews(Time, "pre"));
        }
        if ((TodayType & (int) DayType.MetaEnd) != 0) {
            AddNews(new MetaReportNews(Time, "after"));
        }
        if ((TodayType & (int) DayType.PatchPriceMid) != 0) {
            PatchGame(false);
        }
        // In a networked game on day 48, the league record moves up one level and takes gold,
        // material and sponsor values from the next level's config. At the top level no config
        // exists and nothing changes.
        if (Time.Day == 48 && NetworkHandler.Instance.State.IsInGame()) {
            var li = Store.Global.Get<LeagueInfo>(0);
            var next = Store.Global.Config.GetCompetitionConfigByLevel(li.Level + 1) as LeagueConfig;
            if (next != null) {
                li.Level = next.Level;
                li.GoldBase = next.GoldBase;
                li.MaterialBase = next.MaterialBase;
                li.Sponser = next.SponserRange;
                NetworkHandler.Instance.BroadcastToClient(new SyncLeagueInfoPacket {
                    Level = li.Level,
                    GoldBase = li.GoldBase,
                    MaterialBase = li.MaterialBase,
                    Sponser = li.Sponser
                });
            }
        }
    }
    /// <summary>
    /// Refills the daily simulation and activity counts from the facility and resets the streaming
    /// count to 0.
    /// </summary>
    void HandleDailyAction() {
        RemainSimulation = Facility.SimulationLimit;
        RemainActivity = Facility.MaxActivity;
        StreamingCount = 0;
        NetworkHandler.Instance.BroadcastToClient(new SyncDailyActionPacket {
            ID = ID,
            RemainSimulation = RemainSimulation,
            RemainActivity = RemainActivity,
            StreamingCount = StreamingCount
        });
    }

    /// <summary>
    /// Runs on roster deadline days. In the playoff phase, teams ranked in the lower half skip it:
    /// with 10 teams, ranks 6 to 10. Missing players are filled in, then a roster news entry is
    /// posted.
    /// </summary>
    void HandleRoster() {
        var teamInfo = Store.Global.Get<TeamInfo>(ID);
        var league = teamInfo.Participating;
        // For a competition that is not a League the pattern does not match, so this check never
        // skips it.
        if (league is League l && l.Playoff != null && l.GetRank(teamInfo) > l.Teams.Count / 2) {
            return;
        }
        var champList = Store.Global.Config.Game.GetChampionsByPatch(Patch);
        if (teamInfo.Athletes.Count < PlayerCount) {
            // Filler athletes are weak 19-year-olds at level 1 with salary 10 and one random
            // champion of the current patch, added until the roster reaches PlayerCount.
            while (teamInfo.Athletes.Count < PlayerCount) {
                var stat = new AthleteStat {
                    Attack = ExpValue.ByStatValue(1),
                    Defence = ExpValue.ByStatValue(1),
                    Exp = new List<ChampionExp> {new ChampionExp {
                        Name = champList.RandomSelect(default(UnityRandom)).Name,
                        Value = ExpValue.ByChampValue(1),
                    }}
                };
                var athlete = new Athlete(true, stat) {
                    Team = null,
                    Salary = 10,
                    Look = AthleteLooks.CreateRandom(Config.Hair),
                    Result = new PlayerResult(),
                    Potential = 0,
                    Age = 19,
                    Properties = new List<AthleteProperty>{ AthleteProperty.Create("null") }
                };
                Store.Global.AddFirst(athlete);
                NetworkHandler.Instance.BroadcastToClient(new AddAthletePacket {
                    ID = athlete.ID,
                    Athlete = athlete
                }, true);
                teamInfo.AddAthlete(athlete);
            }
            AddNews("sub_roster");
        }
        // The roster size allowed in the news: 2 players allow 3, 3 allow 4 and 4 allow 6.
        int max = PlayerCount + 1;
        if (PlayerCount == 4) max++;
        if (league is League league2) {
            if (league2.Playoff != null) {
                AddNews(new RosterNews(Time, league2.Info.Name, Time.Season, PlayerCount, max, "playoff",
                    teamInfo.Athletes));
            } else if (Time.Day < 10) {
                AddNews(new RosterNews(Time, league2.Info.Name, Time.Season, PlayerCount, max, "pre", teamInfo.Athletes));
            } else {
                AddNews(new RosterNews(Time, league2.Info.Name, Time.Season, PlayerCount, max, "after",
                    teamInfo.Athletes));
            }
        } else {
            AddNews(new RosterNews(Time, league.Info.Name, Time.Season, PlayerCount, max, "championship", teamInfo.Athletes));
        }
    }

    /// <summary>
    /// Posts a news entry naming athletes who learned a new champion, and a training report in week
    /// 1 of every month from the second on.
    /// </summary>
    void HandleTraining() {
        var newChampion = Store.Global.Get<TeamInfo>(ID).Athletes.Where(a => a.TrainingNewChamp != null)
            .ToList();
        if (newChampion.Count > 0) {
            AddNews(new NewChampionReportNews(Time, newChampion));
        }
        
        if (Time.Week == 1 && Time.Month >= 2) {
            var teamInfo = Store.Global.Get<TeamInfo>(ID);
            AddNews(new TrainingReportNews(Time, teamInfo.Athletes));
        }
    }

    /// <summary>
    /// Has a 1-in-40 chance on league, last-day or other non-scrim days to send a gift. Its odds
    /// depend on the league level: two random material types or one unowned item that can be made.
    /// </summary>
    void HandleGift() {
        var teamInfo = Store.Global.Get<TeamInfo>(ID);
        if (!(teamInfo.Participating is League league) || (TodayType & 7) == (int) DayType.Scrim) {
            return;
        }
        if (Random.Range(0, 40) != 0) {
            return;
        }
        var c = Store.Global.Config.Gift;
        // League levels above the table reuse its last entry.
        var prob = c.ByLeagueLevel[Mathf.Min(c.ByLeagueLevel.Count - 1, league.Info.Level)];
        var total = prob.Material + prob.ByItemLevel.Sum();
        var r = Random.Range(0f, total);
        var gotMaterial = new int[4];
        int gotType = -1;
        int gotId = -1;
        // Weighted roll: with Material 50 and item weights {30, 15, 4, 1}, the total is 100. A
        // roll of 70 minus 50 leaves 20, which is at most 30, so it picks level 1; a roll of 40
        // gives materials.
        if (r <= prob.Material) {
            var idx = new List<int>{0, 1, 2, 3};
            default(UnityRandom).Shuffle(idx);
            gotMaterial[idx[0]] = Random.Range(10, 21);
            gotMaterial[idx[1]] = Random.Range(10, 21);
        } else {
            r -= prob.Material;
            // If every item of the chosen level is already owned, the method returns and no gift
            // or news is sent.
            for (int level = 1; level <= 4; level++) {
                if (r <= prob.ByItemLevel[level - 1]) {
                    var notOwned = new List<ItemConfig>();
                    for (int type = 0; type < 4; type++) {
                        notOwned.AddRange(Config.Items[type].Where(
                            i => i.Level == level && i.FromMaking && !Items[type].Contains(i.ID)).ToList());
                    }
                    // Making items of the level from all four types are pooled, and items already
                    // in the matching Items list are left out.
                    if (notOwned.Count == 0) {
                        return;
                    }
                    var item = notOwned.RandomSelect(default(UnityRandom));
                    gotId = item.ID;
                    gotType = (int) item.Type;
                    break;
                } else {
                    r -= prob.ByItemLevel[level - 1];
                }
            }
        }
        if (gotType != -1) {
            AddItem(gotType, gotId, false);
        }
        for (int i = 0; i < 4; i++) {
            AddMaterial(i, gotMaterial[i]);
        }
        // The gift news names a random athlete, so this needs a non-empty roster.
        var gotAthlete = teamInfo.Athletes.RandomSelect(default(UnityRandom));
        AddNews(new GiftNews(Time, gotAthlete.Name, gotType, gotId, gotMaterial));
    }

    /// <summary>
    /// Personal day processing in a fixed order. Stat sum, gift, daily actions, sponsors, tutorial,
    /// Worlds, recruits, making and team-size changes run every day, including empty days.
    /// Everything after the None check only runs on days with a scrim, league or last-day entry.
    /// </summary>
    void PersonalProcessDay() {
        HandleStatSum();
        HandleGift();
        HandleDailyAction();
        HandleSponser();
        HandleTutorial();
        if ((TodayType & (int) DayType.WorldsWeek) != 0) {
            HandleWorlds();
        }
        HandleRecruit();
        HandleMaking();
        if (Time.Day == 42 && TodayType == 0 && !NetworkHandler.Instance.State.IsInGame()
            && Store.Global.Get<TeamInfo>(0).Participating.Winner?.ID != 0) { // 이벤트 경기 없고 우승 아직 못햇을때
            HandleEventMatch();
        }
        // TodayType == 0 means no base type and no event flags. HandleEventMatch sets EventLast to
        // 48, which moves the earliest day for this step from 42 to 48.
        if (Time.Day >= Mathf.Max(42, EventLast) && TodayType == 0) {
            if (PlayerCount < 4 && Store.Global.Get<MultiplayData>(0)?.League?.IsExpand != false) {
                PlayerCount++;
                NetworkHandler.Instance.BroadcastToClient(new SyncPlayerCountPacket{PlayerCount = PlayerCount});
                if (PlayerCount == 3) {
                    AddNews("change_3v3");
                } else {
                    AddNews("change_4v4");
                }
            }
            var champList = Store.Global.Config.Game.GetChampionsByPatch(Patch);
            if (champList.Count == 30 || champList.Count == 31) {
                AddNews("change_4v4_mid");
            }
        }
        // The base type is in the low three bits, so an empty day with event flags still stops
        // here.
        if ((TodayType & 7) == (int) DayType.None) {
            return;
        }
        HandleTraining();
        HandleInterview();
        HandleLeagueNews();
        // Every record builds its own season result. Players other than the local one are told
        // through a packet.
        if ((TodayType & 7) == (int) DayType.LastDay) {
            SetSeasonResult();
            if (ID != NetworkHandler.PlayerIndex) {
                NetworkHandler.Instance.SendToPlayer(ID, new SyncSeasonResultPacket());
            }
        }
        // Rewards come the day after the LastDay, using the result saved the day before.
        if ((YesterdayType & 7) == (int) DayType.LastDay) {
            GiveReward();
        }
        if ((TodayType & (int) DayType.RosterDeadline) != 0) {
            HandleRoster();
        }
        if ((TodayType & (int) DayType.RecruitStart) != 0) {
            // The announced date is five days ahead, which is the RecruitEnd day in StartSeason's
            // layout: day 1 points to day 6 and day 16 to day 21.
            var date = new SeasonTime(Time.Season, Time.Day + 5);
            AddNews(new News(Time, "news.recruit_start.title", new (), "news.recruit_start.contents", new (){{"month", date.MonthStr}, {"week", $"{date.Week}"}}));
        }
        if ((TodayType & (int) DayType.RecruitEnd) != 0) {
            AddNews("recruit_end");
        }
        if (Time.Day == 48) {
            Store.Global.Get<AIGrowthData>(0).AdjustLimit();
            AddNews(new ContractNews(Time));
        }
        if ((TodayType & (int) DayType.SponserTime) != 0) {
            // Offers nine sponsors: four of tier 2, three of tier 1 and two of tier 0. Conditions
            // are reshuffled for each tier, so conditions within a tier differ; this needs at
            // least four entries in RewardData. The full list is shuffled before being posted.
            var try9 = Config.Sponser.GetRandomKeys(9);
            var sponserList = new List<Sponser>();
            var sponserConditions = new List<SponserConditionConfigData>(Config.Sponser.RewardData);
            default(UnityRandom).Shuffle(sponserConditions);
            for (int i = 0; i < 4; i++) {
                sponserList.Add(Sponser.Generate(Config, try9[i], sponserConditions[i].Key, 2));
            }
            default(UnityRandom).Shuffle(sponserConditions);
            for (int i = 4; i < 7; i++) {
                sponserList.Add(Sponser.Generate(Config, try9[i], sponserConditions[i - 4].Key, 1));
            }
            default(UnityRandom).Shuffle(sponserConditions);
            for (int i = 7; i < 9; i++) {
                sponserList.Add(Sponser.Generate(Config, try9[i], sponserConditions[i - 7].Key, 0));
            }
            default(UnityRandom).Shuffle(sponserList);
            AddNews(new SponserNews(Time, sponserList));
        }
    }

    /// <summary>
    /// Creates one competition per league record for record 0's season, with a champion stat record
    /// for each, and broadcasts both.
    /// </summary>
    static void InitLeague() {
        var infoList = Store.Global.GetAll<LeagueInfo>();
        var competitions = new List<Competition>();
        foreach (var info in infoList) {
            var created = info.CreateCompetition(Store.Global.Get<TodayData>(0).Time.Season);
            Store.Global.Add(created);
            var stat = new CompetitionChampionStat(created);
            Store.Global.Add(stat);
            var data = new LeagueData {
                TeamID = created.Teams.Select(t => t.ID).ToList(),
                InfoID = info.ID,
                Season = created.Season
            };
            NetworkHandler.Instance.BroadcastToClient(new SyncNewCompetitionPacket {
                Competition = data,
                Stat = stat
            });
            competitions.Add(created);
        }
        // Match schedules are only created for the competition that includes team 0.
        foreach (var competition in competitions) {
            if (competition.Teams.Contains(Store.Global.Get<TeamInfo>(0))) {
                var schedules =
                    competition.CreateSchedule(Store.Global.Get<MultiplayData>(0)?.League?.Round ?? 2);
                Store.Global.Add(schedules);
                var list = schedules.Select(s => (MatchScheduleData) s).ToList();
                NetworkHandler.Instance.BroadcastToClient(new SyncNewSchedulePacket {
                    Schedule = list
                });
            }
        }
    }

    /// <summary>
    /// Builds LastResult for this record's team. From day 41 in single player this is the season's
    /// tournament. Otherwise it is the league the team belongs to, with the next league's name and
    /// promoted teams when there is a league after it, and the previous league's name and demoted
    /// teams when there is one before it.
    /// </summary>
    public void SetSeasonResult() {
        var season = Time.Season;
        var leagueList = Store.Global.GetAll<LeagueInfo>();
        var seasonResult = new SeasonResult {
            Season = season,
        };
        var team = Store.Global.Get<TeamInfo>(ID).Participating;
        // Expects exactly one tournament for this season; HandleWorlds creates it during the
        // Worlds week.
        if (Time.Day >= 41 && !NetworkHandler.Instance.State.IsInGame()) {
            var tourn = Store.Global.QuerySingle<Competition>(c => c is Tournament && c.Season == Time.Season);
            seasonResult.Competition = tourn;
            seasonResult.Name = tourn.Info.Name;
            seasonResult.PlayerCount = PlayerCount;
            seasonResult.CreateSeasonResult(tourn);
            LastResult = seasonResult;
            return;
        }
        for (int i = 0; i < leagueList.Count; i++) {
            var info = leagueList[i];
            var created = Store.Global.QuerySingle<Competition>(c => c.Info == info && c.Season == season) as League;
            var promote = created.GetPromoted();
            var demote = created.GetDemoted();
            if (created.Teams.Find(t => t.ID == ID) != null) {
                seasonResult.Competition = created;
                seasonResult.Name = created.Info.Name;
                seasonResult.PlayerCount = PlayerCount;
                // A higher index in the league list is the league teams get promoted into, as
                // PromoteDemote moves promoted teams from index i to i + 1.
                if (i < leagueList.Count - 1) {
                    seasonResult.NextName = leagueList[i + 1].Name;
                    seasonResult.Promote = new List<TeamInfo>(promote);
                }
                if (i > 0) {
                    seasonResult.PreName = leagueList[i - 1].Name;
                    seasonResult.Demote = new List<TeamInfo>(demote);
                }
                seasonResult.CreateSeasonResult(created);
            }
        }
        LastResult = seasonResult;
    }

    /// <summary>
    /// For each pair of adjacent leagues, promoted teams of the lower one and demoted teams of the
    /// upper one swap places in the league records. It reads the ending season's competitions, so
    /// it must run before the season number goes up.
    /// </summary>
    static void PromoteDemote() {
        var list = Store.Global.GetAll<LeagueInfo>();
        var time = Store.Global.Get<TodayData>(0).Time;
        for (int i = 0; i < list.Count - 1; i++) {
            var now = list[i];
            var next = list[i + 1];
            var nowLeague = Store.Global.QuerySingle<Competition>(c => c.Info == now && c.Season == time.Season) as League;
            var nextLeague = Store.Global.QuerySingle<Competition>(c => c.Info == next && c.Season == time.Season) as League;
            var promote = nowLeague.GetPromoted();
            var demote = nextLeague.GetDemoted();
            now.Teams.RemoveAll(t => promote.Contains(t));
            next.Teams.RemoveAll(t => demote.Contains(t));
            next.Teams.AddRange(promote);
            now.Teams.AddRange(demote);
        }
    }
    
    /// <summary>
    /// Single player only: builds the Worlds tournament from four pools. The level-4 league gives
    /// one seed team each to the first three pools. The Worlds teams sorted by Stat fill the rest,
    /// and the tournament and its schedule are stored.
    /// </summary>
    void HandleWorlds() {
        if (NetworkHandler.Instance.State.IsInGame()) {
            return;
        }
        var team = Store.Global.Get<TeamInfo>(0);
        var sk = new List<TeamInfo>();
        var grif = new List<TeamInfo>();
        var dra = new List<TeamInfo>();
        var league = Store.Global.QuerySingle<Competition>(l => l.Info.Level == 4 && l.Season == Time.Season);
        // When team 0 plays in the finished level-4 league, finishing in the top three adds a
        // roster deadline for tomorrow and publishes GoWorldsEvent; any lower finish sends an
        // event match request instead.
        if (team.Participating == league && league.IsEnd && league.Info.Level == 4) {
            if (league.GetRank(team) <= 3) {
                Days[(Time.Day + 1)] |= (int) DayType.RosterDeadline;
                EventHandler.Publish(default(GoWorldsEvent));
            } else {
                HandleEventMatch();
            }
            var first = league.Teams.Find(t => league.GetRank(t) == 1);
            var second = league.Teams.Find(t => league.GetRank(t) == 2);
            var third = league.Teams.Find(t => league.GetRank(t) == 3);
            sk.Add(first);
            grif.Add(second);
            dra.Add(third);
        } else {
            // Otherwise the seeds are three random teams out of the four with the highest Stat,
            // and team 0 gets an event match request.
            var bk = new List<TeamInfo>(league.Teams);
            bk.Sort((l, r) => r.Stat.CompareTo(l.Stat));
            bk = bk.Take(4).ToList();
            default(UnityRandom).Shuffle(bk);
            sk.Add(bk[0]);
            grif.Add(bk[1]);
            dra.Add(bk[2]);
            HandleEventMatch();
        }
        // Worlds is sorted by Stat and split into groups of four, which needs at least 16 teams.
        // From each of the first three groups one random team is left out, and the other three
        // join the pool with that group's seed, giving four each.
        var list = new List<TeamInfo>(Worlds);
        list.Sort((l, r) => r.Stat.CompareTo(l.Stat));
        var goKorea = list.Take(4).ToList().RandomSelect(default(UnityRandom));
        var goChina = list.Skip(4).Take(4).ToList().RandomSelect(default(UnityRandom));
        var goEurope = list.Skip(8).Take(4).ToList().RandomSelect(default(UnityRandom));
        var goUsa = list.Skip(12).Take(4).ToList();
        for (int i = 0; i < 4; i++) {
            if (list[i] != goKorea) sk.Add(list[i]);
        }
        for (int i = 4; i < 8; i++) {
            if (list[i] != goChina) grif.Add(list[i]);
        }
        for (int i = 8; i < 12; i++) {
            if (list[i] != goEurope) dra.Add(list[i]);
        }
        // The team left out of the third group joins the fourth group as its fifth team; the teams
        // left out of the first two groups take no part.
        goUsa.Add(goEurope);
        var worlds = Config.Worlds.CreateTournament(sk, grif, dra, goUsa).CreateCompetition(Time.Season);
        Store.Global.Add(worlds);
        Store.Global.Add(new CompetitionChampionStat(worlds));
        if (worlds.Teams.Contains(team)) {
            AddNews(new WorldsReportNews(Time));
        }
        var schedules = worlds.CreateSchedule(0);
        Store.Global.Add(schedules);
    }

    /// <summary>
    /// Posts the event match request and sets EventLast to 48, which postpones the team-size step
    /// in PersonalProcessDay.
    /// </summary>
    public void HandleEventMatch() {
        AddNews(new EventMatchRequestNews(Time));
        EventLast = 48;
    }

    /// <summary>
    /// Posts a coach report in single player, for a team with a house picture in the league's
    /// regular season. It needs a day that is plain League with no other flags and at least five
    /// played matches. The report comes every fifth such day.
    /// </summary>
    void HandleLeagueNews() {
        if (NetworkHandler.Instance.State.IsInGame() || HousePicture == null) {
            return;
        }
        if (TodayType != (int) DayType.League) {
            return;
        }
        var team = Store.Global.Get<TeamInfo>(ID);
        var league = team.Participating as League;
        if (league == null) {
            return;
        }
        if (league.Playoff != null) {
            return;
        }
        // Reverse followed by Take(5) keeps the last five matches in the order the query returns
        // them.
        var scheduleList = Store.Global.Query<MatchSchedule>(
            s => s.IsPlaying && s.Date.Season == Time.Season
                && (s.BlueTeam == team || s.RedTeam == team));
        scheduleList.Reverse();
        scheduleList = scheduleList.Take(5).ToList();
        if (scheduleList.Count < 5) {
            return;
        }
        // Increments only on days that get this far, so the fifth qualifying day writes a report
        // and the counter starts again.
        LastNewsTime++;
        Debug.Log(LastNewsTime);
        if (LastNewsTime < 5) {
            return;
        }
        LastNewsTime = 0;
        var win = scheduleList.Count(s => s.Winner.ID == ID);
        Debug.Log(win);
        var today = Store.Global.Get<TodayData>(0);
        var gameStatsList = Store.Global.Query<GameStat>(s => s.Season == today.Time.Season &&
            (s.BlueTeam == team || s.RedTeam == team)).AsEnumerable().Reverse().Take(15).ToList();
        var pickbanList = new List<PickbanData>();
        foreach (var gameStat in gameStatsList) {
            foreach (var item in gameStat.BlueTeam == team
                ? gameStat.BluePick
                : gameStat.RedPick) {
                var data = pickbanList.Find(d => d.Name == item);
                if (data == null) {
                    data = new PickbanData {Name = item, Count = 0};
                    pickbanList.Add(data);
                }
                data.Count++;
            }
        }
        // Finds the most-picked champion over this team's last 15 games in the season.
        var champ = pickbanList.MaxBy(d => d.Count);
        if (win >= 4) {
            AddNews(new LeagueNews(Time, "good", new () {
                {"name", CoachName},
                {"team", team.Name},
            }, new () {
                {"name", CoachName},
                {"team", team.Name},
                {"match", $"{scheduleList.Count}"},
                {"win", $"{win}"},
                {"lose", $"{scheduleList.Count - win}"},
                {"champion", "champion." + champ.Name.ToEnLower()}
            }, HousePicture));
        }
        // Four or five wins give a good report; two or fewer give a bad one unless team 0 won the
        // first of the selected matches. Exactly three wins give no report.
        if (win <= 2 && scheduleList[0].Winner.ID != 0) {
            AddNews(new LeagueNews(Time, "bad", new () {
                {"name", CoachName},
                {"team", team.Name},
            }, new () {
                {"name", CoachName},
                {"team", team.Name},
                {"match", $"{scheduleList.Count}"},
                {"win", $"{win}"},
                {"lose", $"{scheduleList.Count - win}"},
                {"champion", "champion." + champ.Name.ToEnLower()}
            }, HousePicture));
        }
    }

    /// <summary>
    /// In single player, offers a 50% chance of an interview on each processed day when the win
    /// streak is exactly 4 or the lose streak exactly 3. A streak that moves off that exact value
    /// clears its flag, so the next such streak can produce an interview again.
    /// </summary>
    void HandleInterview()
    {
        if (NetworkHandler.Instance.State.IsInGame())
            return;

        // Once an interview is written, the flag blocks another one until the streak changes.
        if (NowSeasonStat.NowWinStreak != 4)
            DoneWinInterview = false;
        if (NowSeasonStat.NowLoseStreak != 3)
            DoneLoseInterview = false;

        if (NowSeasonStat.NowWinStreak == 4 && DoneWinInterview == false && Random.Range(0, 1f) <= .5f)
        {
            AddInterview("win_streak", new() { 1, 3, 2, 4 }, null);
            DoneWinInterview = true;
        }
        
        if (NowSeasonStat.NowLoseStreak == 3 && DoneLoseInterview == false && Random.Range(0, 1f) <= .5f)
        {
            AddInterview("lose_streak", new() { 2, 3, 1, 4 }, null);
            DoneLoseInterview = true;
        }
    }
    
    /// <summary>
    /// Season rollover: athletes and teams process the season, schedules and game stats are
    /// cleared, and each record's sponsors and news history are trimmed. Promotions are applied,
    /// then the calendar moves to day 1 of the next season and the clients are told.
    /// </summary>
    static void ToNextSeason() {
        foreach (var a in Store.Global.GetAll<Athlete>()) {
            a.ProcessSeason();
        }
        foreach (var t in Store.Global.GetAll<TeamInfo>()) {
            t.ProcessSeason();
        }
        ClearCommonData();
        foreach (var t in Store.Global.GetAll<TodayData>()) {
            t.ClearPersonalData();
        }

        // Runs before the season number goes up, since it looks up competitions of the season that
        // is ending.
        PromoteDemote();
        Store.Global.Get<TodayData>(0).Time.Season++;
        Store.Global.Get<TodayData>(0).Time.Day = 1;
        NetworkHandler.Instance.BroadcastToClient(
            new SyncDayPacket {
                Time = Store.Global.Get<TodayData>(0).Time
            });
        // The ended season's stats become PreSeasonStat for every record, and counting starts
        // again from a new ConditionStat.
        foreach (var today in Store.Global.GetAll<TodayData>()) {
            today.PreSeasonStat = today.NowSeasonStat;
            today.NowSeasonStat = new ConditionStat();
        }

        Store.Global.Get<TodayData>(0).StartSeason();
        ProcessDay();
    }

    /// <summary>
    /// Removes all match schedules and game stats; competitions stay, which PromoteDemote needs
    /// afterwards.
    /// </summary>
    static void ClearCommonData() {
        Store.Global.Clear<MatchSchedule>();
        Store.Global.Clear<GameStat>();
    }

    /// <summary>
    /// Ends all sponsor contracts and keeps only patch news in the history; News itself is left
    /// unchanged.
    /// </summary>
    void ClearPersonalData() {
        Sponsers.Clear();
        NewsAll = NewsAll.Where(n => n is PatchNews).ToList();
    }
}
