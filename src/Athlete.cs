/*
 * Models one athlete: a private stat block, condition, fans, salary, training allocations and a
 * stat history, with buffed stat values computed on demand. Team buffs and champion buffs from the
 * team's TodayData apply only when the team has UseKey set; any other team gets raw values and AI
 * training. ProcessDay runs the daily steps in a fixed order, and most steps broadcast their
 * result to clients through NetworkHandler. Training-point edits are applied locally; a client
 * then forwards them to the server, while the host broadcasts the whole dictionary.
 * PropertyCheckData carries the match state that AthleteProperty methods receive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZeroFormatter;

/// <summary>
/// Snapshot of match state handed to AthleteProperty checks; Condition starts at 20 unless the
/// caller sets it.
/// </summary>
public class PropertyCheckData
{
    // 진행 여부
    public bool IsInGame;
    // 마지막 세트
    public bool IsLastSet;
    // 속성 교체 
    public bool IsChange;
    // 연승까지 부족
    public int NeedWin;
    // 체력 / 체력 최대
    public int Hp;
    public int MaxHp;
    // 킬
    public int Kill;
    // 점수
    public int BlueScore;
    public int RedScore;
    // 우리? 상대방?
    public TeamType Team;
    // 진행상황 (적 절단 확인)
    public int Frame;
    // 챔이 뭐냐
    public int Champ;
    // 컨디션!
    public int Condition = 20;
}

/// <summary>
/// Savable athlete record; Team is a reference to a TeamInfo, and Stat is reachable only through
/// the accessors below.
/// </summary>
[Serializable]
public class Athlete : Savable
{
    public string Name;
    [Reference]
    public TeamInfo Team;
    /// <summary>
    /// Read raw through GetRawStat, replaced by ResetStat, and read with buffs through Attack,
    /// Defence and GetExp.
    /// </summary>
    private AthleteStat Stat;
    public int Salary;
    public int Fan;
    public int Condition;
    public AthleteLooks Look;
    public int Potential;
    public int Age;
    public int PlayingSeason;
    public int Order;
    public PlayerResult Result;
    public AthleteBelong Belong;
    public ChampionCategory Category;

    public string TrainingNewChamp
    {
        // Finds the first current champion whose experience in the latest history snapshot is
        // zero, i.e. one gained after that snapshot; null with no history or no such champion.
        get
        {
            if (StatHistory.Count == 0)
                return null;

            var list = GetRawExps();

            var last = StatHistory[StatHistory.Count - 1].Stat;
            var idx = list.FindIndex(e => last.GetExp(e.Name) == 0);
            if (idx == -1)
                return null;

            return list[idx].Name;
        }
    }

    public StatAdjust LimitAdjust;
    public string NewChamp;

    public float SalaryCoef
    {
        get
        {
            // Negative base growth for this age and potential gives 0.98; otherwise potential 3
            // gives 1.6 and every other potential 1.2.
            var config = Store.Global.Config;
            if (config.Growth.GetBaseExp(Age, Potential) < 0)
                return 0.98f;
            else if (Potential != 3)
                return 1.2f;
            else
                return 1.6f;
        }
    }

    /// <summary>
    /// Floors Salary times SalaryCoef, then takes off the facility ContractCost percent with
    /// integer division: Salary 1000, coef 1.2 gives 1200, and ContractCost 10 gives 1200 * 90 /
    /// 100 = 1080. The facility is read from the PlayerIndex TodayData, not the athlete's team.
    /// </summary>
    public int NextSalary { get { return Mathf.FloorToInt(Salary * SalaryCoef) * (100 - Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.ContractCost) / 100; } }
    /// <summary>
    /// Highest buffed experience over all champions; LINQ Max needs at least one champion in
    /// Stat.Exp.
    /// </summary>
    public int BestExp { get { return GetRawExps().Max(e => GetExp(e.Name)); } }

    public int Entertainer;
    public int InterviewType;

    public ChampionCategory NewChampCategory;

    public List<AthleteProperty> Properties = new List<AthleteProperty>();
    public List<StatPoint> StatHistory = new List<StatPoint>();
    public Dictionary<string, int> Training = new Dictionary<string, int>();

    public bool PlayStreaming;
    public int StreamingStreak;
    public bool PlaySpecialTraining;
    public int SpecialTrainingStreak;

    public int Birthday = 1; // 생일 1~12일

    /// <summary>
    /// Stores the given stat object itself, not a copy, and sorts its champion list.
    /// </summary>
    public Athlete(bool createName, AthleteStat stat)
    {
        // 랜덤 닉네임
        if (createName)
        {
            Name = Store.Global.Get<TodayData>(0).PublishName();
        }

        // 능력치 세팅
        Stat = stat;
        Stat.SortExp();

        // Integer Random.Range excludes its upper bound, so each limit adjustment is from -3 to 3.
        LimitAdjust = new StatAdjust()
        {
            Attack = UnityEngine.Random.Range(-3, 4),
            Defence = UnityEngine.Random.Range(-3, 4),
            Exps = new int[]
            {
                UnityEngine.Random.Range(-3, 4),
                UnityEngine.Random.Range(-3, 4),
                UnityEngine.Random.Range(-3, 4),
                UnityEngine.Random.Range(-3, 4),
            }
        };

        // 생일 설정
        var data = Store.Global.Get<TodayData>(0);
        // Without today's data the birthday stays at 1.
        if (data != null)
            Birthday = data.Time.Day;

        // 1 to 100; scales fan gain in AddFans, and 20 or less enables the streaming event in
        // ProcessEvent.
        Entertainer = UnityEngine.Random.Range(1, 101);
    }

    public override void Init(Config config)
    {
        // Keeps at most four champions by dropping entries from the end of the list.
        while (Stat.Exp.Count > 4)
            Stat.Exp.RemoveAt(Stat.Exp.Count - 1);

        // Zero means unset, so Entertainer (1–100) and InterviewType (1–3) are rolled here.
        if (Entertainer == 0)
            Entertainer = UnityEngine.Random.Range(1, 101);
        if (InterviewType == 0)
            InterviewType = UnityEngine.Random.Range(1, 4);
    }

    // 능력치 기록
    public void MarkStatHistory()
    {
        // Only UseKey teams keep a stat history.
        if (Team == null || !Team.UseKey)
            return;

        var now = Store.Global.Get<TodayData>(0).Time;
        // Stores a Clone of Stat, so later growth on the live stat is measured against this point.
        StatPoint point = new StatPoint
        {
            Season = now.Season,
            Day = now.Day,
            Stat = (AthleteStat)Stat.Clone()
        };
        StatHistory.Add(point);

        // 이력 정보는 전송
        NetworkHandler.Instance.BroadcastToClient(new SyncStatHistoryPacket()
        {
            ID = ID,
            History = point
        });
    }

    /// <summary>
    /// AttackSpeed, SkillSpeed and Vamp have no base stat: they are only the team buff, and 0 for a
    /// null or non-UseKey team.
    /// </summary>
    public int AttackSpeed
    {
        get
        {
            int buff = 0;
            if (Team?.UseKey ?? false)
            {
                buff = Store.Global.Get<TodayData>(Team.ID).Buffs.GetAttackSpeedBuff();
            }
            return buff;
        }
    }
    public int SkillSpeed
    {
        get
        {
            int buff = 0;
            if (Team?.UseKey ?? false)
            {
                buff = Store.Global.Get<TodayData>(Team.ID).Buffs.GetSkillSpeedBuff();
            }
            return buff;
        }
    }
    public int Vamp
    {
        get
        {
            int buff = 0;
            if (Team?.UseKey ?? false)
            {
                buff = Store.Global.Get<TodayData>(Team.ID).Buffs.GetVampBuff();
            }
            return buff;
        }
    }

    /// <summary>
    /// Base attack plus the team attack buff, which only UseKey teams get; Defence below works the
    /// same way.
    /// </summary>
    public int Attack
    {
        get
        {
            int buff = 0;
            // 우리팀이면 버프 적용
            if (Team?.UseKey ?? false)
            {
                buff = Store.Global.Get<TodayData>(Team.ID).Buffs.GetAttackBuff();
            }

            return Stat.Attack.Stat + buff;
        }
    }
    public int Defence
    {
        get
        {
            int buff = 0;
            if (Team?.UseKey ?? false)
            {
                buff = Store.Global.Get<TodayData>(Team.ID).Buffs.GetDefenceBuff();
            }

            return Stat.Defence.Stat + buff;
        }
    }

    public int StatSum
    {
        get
        {
            // Only the names are taken from GetExps; each value comes from GetExp, so a champion
            // buff counts once.
            return Attack + Defence + GetExps().Aggregate(0, (l, r) => l + GetExp(r.Name));
        }
    }

    public AthleteStat GetRawStat()
    {
        return Stat;
    }

    /// <summary>
    /// Adds the champion's own buff and the buff of its category; a champion unknown to the config
    /// gets no category buff. Champion buff 2 plus category buff 3 gives 5. Reads Team.ID, so the
    /// team must be set.
    /// </summary>
    public int GetBuff(string name)
    {
        var list = Store.Global.Get<TodayData>(Team.ID).Buffs;
        var config = Store.Global.Config;

        int value = list.GetChampBuff(name); // 챔피언 버프

        var info = config.GetEntityInfo<ChampionInfo>(name);
        int category = info == null ? 0 : list.GetChampBuff(info.Category); // 카테고리 버프

        return value + category;
    }

    public int GetExp(string name)
    {
        int value = Stat.GetExp(name);
        // Champion buffs (the items of the team's TodayData) apply only to teams with UseKey, as
        // the attack and defence buffs do; every other team, and a null team, gets the raw value.
        if (Team == null || !Team.UseKey)
            return value;

        return value + GetBuff(name);
    }

    /// <summary>
    /// Resolves a champion id through the game config; an unknown id gives 0.
    /// </summary>
    public int GetExp(int id)
    {
        var info = Store.Global.Config.Game.GetChampion(id);
        if (info == null)
            return 0;
        var name = info.Name;
        return GetExp(name);
    }

    /// <summary>
    /// For UseKey teams, builds new entries whose champ value includes the champion and category
    /// buffs, then sorts them by resulting Exp in descending order; other teams get GetRawExps.
    /// </summary>
    public List<ChampionExp> GetExps()
    {
        if (Team == null || !Team.UseKey)
            return GetRawExps();

        var list = Store.Global.Get<TodayData>(Team.ID).Buffs;
        var config = Store.Global.Config;

        var rtn = Stat.Exp.Select(e =>
        {
            int value = list.GetChampBuff(e.Name);

            int category = list.GetChampBuff(config.GetEntityInfo<ChampionInfo>(e.Name).Category);
            return new ChampionExp(e.Name, ExpValue.ByChampValue(e.Value.Champ + value + category));
        }).ToList();

        rtn.Sort((l, r) =>
        {
            return r.Value.Exp.CompareTo(l.Value.Exp);
        });

        return rtn;
    }

    /// <summary>
    /// A new list over Stat.Exp's entries, so adding, removing or sorting items does not change
    /// Stat.Exp itself.
    /// </summary>
    public List<ChampionExp> GetRawExps()
    {
        return new List<ChampionExp>(Stat.Exp);
    }

    public bool HasProperty<T>() where T : AthleteProperty
    {
        return Properties.Find(p => p is T) != null;
    }

    /// <summary>
    /// Clamps to -50..50, then Positive raises the floor to -10 and Negative lowers the ceiling to
    /// 9. Condition 5 with delta -100 gives -50, or -10 with Positive; an athlete with both traits
    /// stays within -10..9.
    /// </summary>
    public void AddCondition(int delta)
    {
        Condition = Mathf.Clamp(Condition + delta, -50, 50);

        if (HasProperty<AthletePositiveProperty>())
        {
            Condition = Mathf.Clamp(Condition, -10, 50);
        }
        if (HasProperty<AthleteNegativeProperty>())
        {
            Condition = Mathf.Clamp(Condition, -50, 9);
        }

        NetworkHandler.Instance.BroadcastToClient(new SyncConditionPacket()
        {
            ID = ID,
            Condition = Condition
        });
    }

    /// <summary>
    /// With fewer than four champions, AI teams learn a random unowned champion of the current
    /// patch, with a 5% daily chance, or every day while their competition level is 2 or more. A
    /// null Participating makes the level test false.
    /// </summary>
    private void TrainingAI(Config config)
    {
        if (Stat.Exp.Count < 4)
        {
            if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.05f || Team.Participating?.Info.Level >= 2)
            {
                var patch = Store.Global.Get<TodayData>(0);
                var candi = config.Game.GetChampionsByPatch(patch.Patch).Where(c => Stat.Exp.FindIndex(e => e.Name == c.Name) == -1).ToList();
                var champ = candi.RandomSelect(default(UnityRandom)).Name;
                var min = Stat.Exp.Min(e => e.Value.Champ);
                // The new value is 60% to 80% of the weakest champion, at least 1: a minimum of 50
                // gives min60 30 and min80 40, so a value from 30 to 40.
                var min60 = Mathf.Max(1, min * 6 / 10);
                var min80 = Mathf.Max(1, min * 8 / 10);
                var value = UnityEngine.Random.Range(min60, min80 + 1);

                Stat.Exp.Add(new ChampionExp(champ, ExpValue.ByChampValue(value)));
            }
        }
    }

    public void AddAttackExp(int exp)
    {
        Stat.Attack.AddExp(exp);
    }
    public void AddDefenceExp(int exp)
    {
        Stat.Defence.AddExp(exp);
    }

    /// <summary>
    /// Gives the special-training amount of experience, times mul, to attack, defence and every
    /// champion.
    /// </summary>
    public void AddEventExp(int mul)
    {
        var config = Store.Global.Config;
        var exp = config.Growth.GetTrainingExp(Age, Potential, config.SpecialTraining.Get) * mul;

        AddAttackExp(exp);
        AddDefenceExp(exp);

        // Names are copied into a list first so the loop does not enumerate Stat.Exp while
        // AddChampionExp runs.
        foreach (var name in Stat.Exp.Select(e => e.Name).ToList())
        {
            AddChampionExp(name, exp);
        }
    }
    public void AddChampionExp(string champ, int exp)
    {
        Stat.AddChampionExp(champ, exp);
    }

    /// <summary>
    /// A null team trains nothing, and an AI team only runs TrainingAI. Otherwise each Training
    /// entry spends its points on Attack, Defence, "New" or the champion named by its key, base
    /// growth follows, and stat and training are broadcast.
    /// </summary>
    private void ProcessTraining()
    {
        var config = Store.Global.Config;
        if (Team == null)
            return;

        if (Team != null && !Team.UseKey)
        {
            TrainingAI(config);
            return;
        }

        string newChamp = null;
        var growth = config.Growth;
        foreach (var training in Training)
        {
            if (training.Key == "Attack")
            {
                AddAttackExp(growth.GetTrainingExp(Age, Potential, training.Value));
            }
            else if (training.Key == "Defence")
            {
                AddDefenceExp(growth.GetTrainingExp(Age, Potential, training.Value));
            }
            else if (training.Key == "New")
            {
                // "New" points add up in NewChampExp across days, and a champion is learned at 4
                // or more. With 3 points per day: day one 3, day two 6, which learns a champion
                // and resets to 0, so the extra 2 are lost.
                Stat.NewChampExp += training.Value;
                if (Stat.NewChampExp >= 4)
                {
                    var patch = Store.Global.Get<TodayData>(0);
                    var candi = config.Game.GetChampionsByPatch(patch.Patch).Where(c => Stat.Exp.FindIndex(e => e.Name == c.Name) == -1).ToList();
                    // A chosen category narrows the candidates only when it still has one;
                    // otherwise the whole unowned pool is used.
                    if (NewChampCategory != ChampionCategory.Total)
                    {
                        var newCandi = candi.Where(c => c.Category == NewChampCategory).ToList();
                        if (newCandi.Count != 0)
                            candi = newCandi;
                    }
                    newChamp = candi.RandomSelect(default(UnityRandom)).Name;
                    Stat.Exp.Add(new ChampionExp(newChamp, ExpValue.ByChampValue(1)));

                    Stat.NewChampExp = 0;
                    if (Team != null && Team.UseKey)
                    {
                        NewChamp = newChamp;
                        NetworkHandler.Instance.BroadcastToClient(new SyncAthleteNewChampPacket()
                        {
                            ID = ID,
                            NewChamp = NewChamp
                        });
                    }
                }
            }
            else
            {
                AddChampionExp(training.Key, growth.GetTrainingExp(Age, Potential, training.Value));
            }
        }
        // Moves the "New" allocation onto the champion just learned, so the same points train it
        // from the next day. This is done after the loop because a Dictionary cannot change while
        // it is enumerated.
        if (newChamp != null)
        {
            var v = Training["New"];
            Training.Remove("New");
            Training.Add(newChamp, v);
        }

        // 기본 성장치 (공정/민첩) 추가
        Stat.Attack.AddExp(growth.GetBaseExp(Age, Potential));
        Stat.Defence.AddExp(growth.GetBaseExp(Age, Potential));

        // 기본 성장치 (챔피언) 추가
        foreach (var name in Stat.Exp.Select(e => e.Name).ToList())
        {
            Stat.AddChampionExp(name, growth.GetBaseExp(Age, Potential));
        }

        // 동기화
        NetworkHandler.Instance.BroadcastToClient(new SyncAthleteStatPacket()
        {
            ID = ID,
            Stat = (AthleteStat)Stat.Clone()
        });
        NetworkHandler.Instance.BroadcastToClient(new SyncAthleteTrainingPacket()
        {
            ID = ID,
            Training = new Dictionary<string, int>(Training)
        });
    }

    /// <summary>
    /// MarkStatHistory runs before ProcessTraining, so the snapshot holds pre-training stats, and a
    /// champion learned today reads as zero there for TrainingNewChamp. ProcessEvent comes last and
    /// consumes the day's streaming and special-training flags.
    /// </summary>
    public void ProcessDay()
    {
        ProcessAge();
        MarkStatHistory();
        ProcessCondition();
        ProcessTraining();
        ProcessEvent();
    }

    private void ProcessAge() // 생일 1~12
    {
        // Birthday values below 1 count as day 1; the age broadcast below is sent every day, not
        // only on birthdays.
        var birthday = Mathf.Max(1, Birthday);

        var data = Store.Global.Get<TodayData>(0);
        if (data.Time.Day == birthday)
            Age++;


        NetworkHandler.Instance.BroadcastToClient(new SyncAthleteAgePacket()
        {
            ID = ID,
            Age = Age
        });
    }

    /// <summary>
    /// Replaces champion pre with after at the given champ value. It clears NewChamp if that was
    /// pre and moves pre's training points to after.
    /// </summary>
    public void ChangeChampionExp(string pre, string after, int value)
    {
        if (NewChamp == pre)
        {
            NewChamp = null;
            NetworkHandler.Instance.BroadcastToClient(new SyncAthleteNewChampPacket()
            {
                ID = ID,
                NewChamp = null,
            });
        }
        Stat.RemoveChampionExp(pre);
        Stat.AddChampionExp(after, ExpValue.ByChampValue(value).Exp);

        if (Training.ContainsKey(pre))
        {
            var v = Training[pre];
            Training.Remove(pre);
            Training.Add(after, v);
        }
    }

    /// <summary>
    /// Counted by RejectRequest; ProcessEvent resets it after 10.
    /// </summary>
    private int RequestRejected;
    /// <summary>
    /// Only UseKey teams get events. A flag set today extends its streak, and a missing flag resets
    /// the streak to 0. Both flags are then cleared for the next day.
    /// </summary>
    private void ProcessEvent()
    {
        // 이벤트
        if (Team == null || !Team.UseKey)
            return;

        // 특수훈련 스트릭
        if (PlaySpecialTraining)
        {
            SpecialTrainingStreak++;
        }
        else
        {
            SpecialTrainingStreak = 0;
        }

        // 방송 스트릭
        if (PlayStreaming)
        {
            StreamingStreak++;
        }
        else
        {
            StreamingStreak = 0;
        }

        PlaySpecialTraining = false;
        PlayStreaming = false;

        var data = Store.Global.Get<TodayData>(Team.ID);
        // 방송 터짐
        if (Entertainer <= 20)
        {
            // Chance grows with the streaming streak: 0 days gives 0, 1 gives 0.5, 2 gives 0.75, 3
            // gives 0.875.
            float chance = 1.0f - Mathf.Pow(0.5f, StreamingStreak);
            if (UnityEngine.Random.Range(0.0f, 1.0f) <= chance)
            {
                // -100 drives condition to its lowest clamp: -50, or -10 with the Positive trait.
                AddCondition(-100);
                AddAttackExp(-100);
                AddDefenceExp(-100);
                NetworkHandler.Instance.BroadcastToClient(new SyncAthleteStatPacket()
                {
                    ID = ID,
                    Stat = (AthleteStat)Stat.Clone()
                });

                data.AddNews("event.streaming_bad", new Dictionary<string, string>() { { "athlete", Name } },
                    new Dictionary<string, string>() { { "athlete", Name } });
            }
        }

        // 특수훈련 부작용
        if (SpecialTrainingStreak >= 5 && UnityEngine.Random.Range(0.0f, 1.0f) <= 0.2f)
        {
            AddCondition(-100);
            data.AddNews("event.special_bad", new Dictionary<string, string>() { { "athlete", Name } },
                new Dictionary<string, string>() { { "athlete", Name } });
        }

        // 인터뷰 거부 10번
        if (RequestRejected >= 10)
        {
            data.AddNews("event.request_rejected", new Dictionary<string, string>() { { "athlete", Name } },
                new Dictionary<string, string>() { { "athlete", Name }, { "coach", data.CoachName } });
            RequestRejected = 0;

            AddCondition(-100);
        }
    }

    /// <summary>
    /// Rerolls condition from the band it is in, so the next value depends only on the current
    /// band. Integer Random.Range excludes its top value: (10, 30) gives 10–29 and (30, 51) gives
    /// 30–50. Condition 15 with rnd 0.95 moves to 30–50. The trait clamps then match AddCondition.
    /// </summary>
    private void ProcessCondition()
    {
        var rnd = UnityEngine.Random.Range(0.0f, 1.0f);

        if (Condition >= 30)
        {
            if (rnd >= 0.2f) // 80%
                Condition = UnityEngine.Random.Range(10, 30);
            else // 20%
                Condition = UnityEngine.Random.Range(30, 51);
        }
        else if (Condition >= 10)
        {
            if (rnd >= 0.9f) // 10%
                Condition = UnityEngine.Random.Range(30, 51);
            else if (rnd >= 0.7f) // 20%
                Condition = UnityEngine.Random.Range(10, 30);
            else // 70%
                Condition = UnityEngine.Random.Range(-10, 10);
        }
        else if (Condition >= -10)
        {
            if (rnd >= 0.7f) // 30%
                Condition = UnityEngine.Random.Range(10, 30);
            else if (rnd >= 0.4f) // 30%
                Condition = UnityEngine.Random.Range(-30, -10);
            else // 40%
                Condition = UnityEngine.Random.Range(-10, 10);
        }
        else if (Condition >= -30)
        {
            if (rnd >= 0.9f) // 10%
                Condition = UnityEngine.Random.Range(-50, -30);
            else if (rnd >= 0.7f) // 20%
                Condition = UnityEngine.Random.Range(-30, -10);
            else // 70%
                Condition = UnityEngine.Random.Range(-10, 10);
        }
        else
        {
            if (rnd >= 0.1f) // 90%
                Condition = UnityEngine.Random.Range(-30, -10);
            else // 10%
                Condition = UnityEngine.Random.Range(-50, -30);
        }

        if (HasProperty<AthletePositiveProperty>())
        {
            Condition = Mathf.Clamp(Condition, -10, 50);
        }
        if (HasProperty<AthleteNegativeProperty>())
        {
            Condition = Mathf.Clamp(Condition, -50, 9);
        }

        NetworkHandler.Instance.BroadcastToClient(new SyncConditionPacket()
        {
            ID = ID,
            Condition = Condition
        });
    }

    public void ProcessSeason()
    {
        PlayingSeason++;
        NetworkHandler.Instance.BroadcastToClient(new SyncPlayingSeasonPacket()
        {
            ID = ID,
            Season = PlayingSeason
        });
    }

    /// <summary>
    /// Points allocated to a key, 0 when none are.
    /// </summary>
    public int TrainingPoint(string data)
    {
        if (Training.ContainsKey(data))
            return Training[data];
        return 0;
    }

    public int RemainPoint
    {
        get
        {
            // Facility TrainingLimit minus every allocated point: limit 10 with Attack 3 and New 2
            // leaves 5. AI teams and a null team always get 0.
            if (Team == null || !Team.UseKey)
                return 0;

            var limit = Store.Global.Get<TodayData>(Team.ID).Facility.TrainingLimit;
            foreach (var point in Training)
            {
                limit -= point.Value;
            }
            return limit;
        }
    }

    /// <summary>
    /// Clears locally; a client asks the server to do the same, and the host broadcasts a copy of
    /// the now-empty dictionary.
    /// </summary>
    public void ResetPoint()
    {
        Training.Clear();
        if (NetworkHandler.Instance.State == NetworkConnectState.Client)
        {
            NetworkHandler.Instance.SendToServer(new ResetTrainingPointPacket()
            {
                ID = ID
            });
        }
        else
        {
            NetworkHandler.Instance.BroadcastToClient(new SyncAthleteTrainingPacket()
            {
                ID = ID,
                Training = new Dictionary<string, int>(Training)
            });
        }
    }

    /// <summary>
    /// With no team nothing is stored. If the team has no TodayData the category is kept unchecked.
    /// Otherwise a category with no unowned champion in the current patch falls back to Total. Only
    /// a client forwards the result, to the server.
    /// </summary>
    public void SetNewChampCategory(ChampionCategory category)
    {
        if (Team == null)
            return;
        NewChampCategory = category;

        if (Store.Global.Get<TodayData>(Team.ID) == null)
            return;

        // 해당 카테고리에 챔피언이 없을 경우 사이즈 체크해서 전체로 초기화
        int count = Store.Global.Config.Game.GetChampionsByPatch(Store.Global.Get<TodayData>(0).Patch).Where(c => {
                return (category == ChampionCategory.Total || c.Category == category) && GetRawExps().All(has => has.Name != c.Name);
        }).Count();

        if (count == 0)
        {
            NewChampCategory = ChampionCategory.Total;
        }

        if (NetworkHandler.Instance.State == NetworkConnectState.Client)
        {
            NetworkHandler.Instance.SendToServer(new SetNewChampCategoryPacket()
            {
                ID = ID,
                Category = NewChampCategory
            });
        }
    }

    public void ChangeBelong(AthleteBelong belong)
    {
        Belong = belong;
        NetworkHandler.Instance.BroadcastToClient(new SyncAthleteBelongPacket()
        {
            ID = ID,
            Belong = Belong
        }, true);
    }

    public void PlusPoint(string data)
    {
        // Stops only at exactly 0 remaining, so AI teams, whose RemainPoint is always 0, cannot
        // allocate.
        if (RemainPoint == 0)
            return;

        if (!Training.ContainsKey(data))
            Training.Add(data, 0);

        Training[data]++;

        if (NetworkHandler.Instance.State == NetworkConnectState.Client)
        {
            NetworkHandler.Instance.SendToServer(new ChangeTrainingPointPacket()
            {
                ID = ID,
                Data = data,
                IsPlus = true
            });
        }
        else
        {
            NetworkHandler.Instance.BroadcastToClient(new SyncAthleteTrainingPacket()
            {
                ID = ID,
                Training = new Dictionary<string, int>(Training)
            });
        }
    }

    public void MinusPoint(string data)
    {
        if (!Training.ContainsKey(data))
            return;

        Training[data]--;
        // Keys that reach 0 are removed, so ProcessTraining never spends an empty entry and
        // TrainingPoint reports 0.
        if (Training[data] == 0)
            Training.Remove(data);

        if (NetworkHandler.Instance.State == NetworkConnectState.Client)
        {
            NetworkHandler.Instance.SendToServer(new ChangeTrainingPointPacket()
            {
                ID = ID,
                Data = data,
                IsPlus = false
            });
        }
        else
        {
            NetworkHandler.Instance.BroadcastToClient(new SyncAthleteTrainingPacket()
            {
                ID = ID,
                Training = new Dictionary<string, int>(Training)
            });
        }
    }

    /// <summary>
    /// Growth since the first history snapshot, so at least one snapshot must exist; champion
    /// values use the raw stat without buffs.
    /// </summary>
    public int GetTraining(string type)
    {
        if (type == "Attack")
            return Stat.Attack.Stat - StatHistory[0].Stat.Attack.Stat;
        else if (type == "Defence")
            return Stat.Defence.Stat - StatHistory[0].Stat.Defence.Stat;
        else
            return Stat.GetExp(type) - StatHistory[0].Stat.GetExp(type);
    }

    public void AddAttack(int delta = 1)
    {
        Stat.Attack.AddStat(delta);
    }

    public void AddDefence(int delta = 1)
    {
        Stat.Defence.AddStat(delta);
    }

    public void AddExp(string champ, int delta = 1)
    {
        // Sorts first so that the index found here is the same rank AddExp(int) uses after it
        // sorts again; an unknown name is ignored.
        Stat.SortExp();
        var idx = Stat.Exp.FindIndex(c => c.Name == champ);
        if (idx == -1)
            return;
        AddExp(idx, delta);
    }
    public void AddExp(int order, int delta = 1)
    {
        // order is a rank in the sorted list; ranks past the end are ignored.
        if (Stat.Exp.Count <= order)
            return;
        Stat.SortExp();

        Stat.AddChampionValue(order, delta);
    }

    public void AddFans(bool isWin)
    {
        var config = Store.Global.Config.GetCompetitionConfigByLevel(Team.Participating.Info.Level);
        var value = isWin ? config.FanIncSetWin : config.FanIncSetLose;

        // Base fans per set times the square root of Entertainer times 0.9–1.1: a base of 10 and
        // Entertainer 64 give 72 to 88 fans.
        var fans = value * Mathf.Sqrt(Entertainer) * UnityEngine.Random.Range(0.9f, 1.1f);
        Fan += Mathf.RoundToInt(fans);

        NetworkHandler.Instance.BroadcastToClient(new SyncAthleteFanPacket()
        {
            ID = ID,
            Fan = Fan,
        });
    }

    /// <summary>
    /// Replaces the stat object without sorting or broadcasting it.
    /// </summary>
    public void ResetStat(AthleteStat stat)
    {
        Stat = stat;
    }

    public void RejectRequest()
    {
        RequestRejected++;
    }
}
