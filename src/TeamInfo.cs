/*
 * Holds a team's roster, identity and strategy as a savable record, and runs its daily and
 * seasonal automation. AddAthlete and RemoveAthlete keep ownership, in-team order numbers and the
 * active competition roster in step, broadcasting the team's athlete ID list to clients after each
 * change. MultiAIProcessDay plays one bot team's day: spending stat points, using activities,
 * answering pending news, buying upgrades and maybe recruiting. ProcessDay and ProcessSeason act
 * only on non-UseKey teams, swapping members, assigning first team and academy by list position,
 * and rerolling strategy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using ZeroFormatter;

[Serializable]
public class TeamInfo : Savable
{
    public string NameKey;
    public int Symbol;
    [ReferenceList] public List<Athlete> Athletes = new List<Athlete>();
    public int Hair;
    public Strategy Strategy;
    public CustomLogoData CustomLogo;
    public ulong? LastPlayer = null;
    public string ChangedKey = null;
    public bool UseKey = false;
    /// <summary>
    /// Without a recorded player the team shows as a numbered bot; otherwise a Steamworks Friend
    /// built from LastPlayer supplies the name.
    /// </summary>
    public string SteamName => LastPlayer == null ? $"Bot {ID}" : new Friend(LastPlayer.Value).Name;
    /// <summary>
    /// A positive Symbol picks a built-in logo: UseKey teams read the config table directly, others
    /// prefer AI team data and fall back to that table; Symbol 0 or below uses the custom logo.
    /// </summary>
    public Sprite Logo => Symbol > 0 ? (UseKey ? Store.Global.Config.TeamLogo.Symbol[Symbol] : CommonStore.Data.AITeamData?.GetSymbol(Symbol) ?? Store.Global.Config.TeamLogo.Symbol[Symbol]) : CustomLogo.Logo;

    public int Attack
    {
        get
        {
            var rs = Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).ToList();
            // Averages only first-team athletes and floors, so attacks 7 and 8 give 7; an empty
            // first team gives 0.
            return rs.Count == 0 ? 0 : Mathf.FloorToInt((float)rs.Average(a => a.Attack));
        }
    }

    public int Defence
    {
        get
        {
            var rs = Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).ToList();
            return rs.Count == 0 ? 0 : Mathf.FloorToInt((float)rs.Average(a => a.Defence));
        }
    }

    /// <summary>
    /// Priority: a changed name, then the raw key for UseKey teams, then the AI team data name for
    /// Symbol, then the localized NameKey.
    /// </summary>
    public string Name => ChangedKey != null ? ChangedKey : UseKey ? NameKey : CommonStore.Data.AITeamData?.GetName(Symbol) ?? I18n.Info.Table.Get(NameKey);
    public int NextSalary => Athletes.Sum(a => a.NextSalary);
    /// <summary>
    /// A current-season tournament listing this team is preferred; the league query runs only when
    /// that yields null.
    /// </summary>
    public Competition Participating => (Store.Global.QuerySingle<Competition>(t => t is Tournament && Store.Global.Get<TodayData>(0).Time is var now && now.Season == t.Season && t.Teams.Contains(this)) ??
                                         Store.Global.QuerySingle<Competition>(t => t is League && Store.Global.Get<TodayData>(0).Time is var now && now.Season == t.Season && t.Teams.Contains(this)));
    public int AthleteLevel => Athletes.Count == 0 ? 0 : Athletes.Sum(a => a.StatSum) / Athletes.Count;
    public int Value => Athletes.Sum(a => a.Salary);
    /// <summary>
    /// Each StatSum is divided by 6 before summing, so truncation is per athlete: 20 and 21 give 3
    /// + 3 = 6.
    /// </summary>
    public int Stat => Athletes.Sum(a => a.StatSum / 6);

    // 선수 추가 
    public void AddAthlete(Athlete athlete)
    {
        // 선수의 현재 구단에서 선수를 제거합니다.
        if (athlete.Team != null)
        {
            // The old team's RemoveAthlete runs in full here, including its non-UseKey cleanup and
            // broadcasts.
            athlete.Team.RemoveAthlete(athlete);
        }

        // 대상 선수의 구단을 자신으로 변경 
        athlete.Team = this;

        // 선수 진행 시의 스탯을 기록합니다.
        athlete.MarkStatHistory();

        // 자신의 구단 내에서 사용하는 선수 식별 번호를 지정합니다.
        // 0부터 시작해서 중복되지 않는 숫자를 찾습니다.
        var order = 0;
        // Finds the lowest unused Order: with 0, 1 and 3 taken the loop stops at 2.
        while (Athletes.Any(a => a.Order == order))
        {
            order++;
        }
        
        athlete.Order = order;

        // UseKey 팀이면 Academy에 배치 
        // 그 외의 팀이면 FirstTeam에 배치
        if (UseKey)
        {
            athlete.ChangeBelong(AthleteBelong.Academy);
        }
        else
        {
            athlete.ChangeBelong(AthleteBelong.FirstTeam);
        }

        // 선수 정보를 저장 
        Athletes.Add(athlete);

        // 전체 클라이언트로 해당 팀이 가진 선수 데이터를 전송 
        NetworkHandler.Instance.BroadcastToClient(new SyncTeamAthletesPacket
        {
            ID = ID,
            Athletes = Athletes.Select(a => a.ID).ToList(),
        }, channel: true);
    }

    // 선수 삭제
    public void RemoveAthlete(Athlete athlete)
    {
        // 대상 선수를 선수 목록에서 제거합니다.
        Athletes.Remove(athlete);
        
        // 참가 중인 대회가 끝나지 않았다면 
        // 해당 대회에서 사용할 수 있는 선수 목록에서도 제거합니다.
        if (Participating is { IsEnd: false })
        {
            Participating.RemovePlayer(athlete);
        }

        // 선수가 속한 팀이 UseKey 팀이 아니라면 추가적인 데이터를 삭제합니다.
        if (!athlete.Team.UseKey)
        {
            // These steps read athlete.Team, so Team must be cleared only afterwards.
            Store.Global.Get<TodayData>(0).UnpublishName(athlete.Name);
            athlete.StatHistory.Clear();
            Store.Global.Delete(athlete);
        }

        // 선수가 속한 팀을 제거 합니다.
        athlete.Team = null;

        // 네트워크 통신을 이용해 선수 제거 작업을 전송합니다.
        NetworkHandler.Instance.BroadcastToClient(new RemoveAthletePacket
        {
            ID = athlete.ID
        }, channel: true);

        // 네트워크 통신을 이용해 팀이 보유한 선수 목록을 전송합니다.
        NetworkHandler.Instance.BroadcastToClient(new SyncTeamAthletesPacket
        {
            ID = ID,
            Athletes = Athletes.Select(a => a.ID).ToList()
        }, channel: true);
    }
    // 다중 AI 시뮬레이션 진행 처리 
    public void MultiAIProcessDay()
    {
        // Spends all remaining points at random among Attack, Defence, each existing exp and,
        // while fewer than four exps exist, a "New" entry.
        foreach (var athlete in Athletes)
        {
            var pool = new List<string>
            {
                nameof(Athlete.Attack),
                nameof(Athlete.Defence)
            };

            foreach (var cExp in athlete.GetExps())
            {
                pool.Add(cExp.Name);
            }

            if (athlete.GetExps().Count < 4)
            {
                pool.Add("New");
            }

            while (athlete.RemainPoint > 0)
            {
                athlete.PlusPoint(pool.RandomSelect(default(UnityRandom)));
            }
        }

        var today = Store.Global.Get<TodayData>(ID);

        var recommands = new List<Athlete>(Athletes);

        // Athletes aged 23 or under sort before older ones; within the same side of 23, higher
        // StatSum comes first, so ages 22 and 25 put the 22-year-old first regardless of stats.
        recommands.Sort((a, b) =>
        {
            if ((a.Age > 23) != (b.Age > 23))
            {
                return a.Age.CompareTo(b.Age);
            }

            return b.StatSum.CompareTo(a.StatSum);
        });

        // The top four are the kept core: their NextSalary is reserved from gold and their
        // contracts are accepted below.
        var ok = recommands.Take(4).ToList();

        var needs = ok.Sum(o => o.NextSalary);

        // The loop ends only when RemainActivity reaches 0, so each CreateResult call must consume
        // activity; it needs at least one athlete in ok.
        while (today.RemainActivity > 0)
        {
            StreamingHandler.CreateResult(ok[0].ID, 100);
        }

        // 아직 결정되지 않은 선수단 제안, 계약 제안, 스폰서 제안을 모두 거절/수락 처리합니다.
        foreach (var news in today.NewsAll.Where(ni => ni.NeedConfirm).ToList())
        {
            // The news position in NewsAll is what the confirm packets send as NewsID.
            var newsIndex = today.NewsAll.FindIndex(ni => ni == news);

            if (news is RosterNews)
            {
                var bs = new List<Athlete>(Athletes);
                // The highest-StatSum athletes fill the first team, as many as PlayerCount from
                // TodayData entry 0.
                bs.Sort((a, b) => b.StatSum.CompareTo(a.StatSum));
                NetworkHandler.Instance.SendToServerBot(ID, new RosterConfirmPacket
                {
                    FirstTeam = bs.Take(Store.Global.Get<TodayData>(0).PlayerCount).Select(a => a.ID).ToList(),
                    NewsID = newsIndex
                });
            }
            else if (news is ContractNews)
            {
                NetworkHandler.Instance.SendToServerBot(ID, new ContractConfirmPacket
                {
                    NewsID = newsIndex,
                    Ok = new HashSet<int>(ok.Select(x => x.ID)),
                    Cancel = new HashSet<int>(Athletes.Where(a => !ok.Contains(a)).Select(a => a.ID))
                });
            }
            else if (news is SponserNews)
            {
                // Picks offer indices 0 to SponserLimit - 1; a limit of 2 selects 0 and 1.
                var limit = today.Facility.SponserLimit;
                var selected = new List<int>();
                for (var i = 0; i < limit; i++)
                {
                    selected.Add(i);
                }

                NetworkHandler.Instance.SendToServerBot(ID, new SponserConfirmPacket
                {
                    Selected = selected,
                    NewsID = newsIndex
                });
            }
        }

        var remainGold = today.Gold - needs;

        // Upgrades are walked in config order: done ones are skipped, ready affordable ones are
        // applied and paid, the first ready but unaffordable one stops the walk, and ones failing
        // prerequisites are passed over.
        foreach (var order in Store.Global.Config.AIPlayConfig.UpradeOrder)
        {
            if (order.IsDone(ID)) continue;

            if (order.OkPre(ID))
            {
                if (order.Cost > remainGold)
                {
                    break;
                }

                order.Apply(ID);
                remainGold -= order.Cost;
            }
        }

        // Starts a slot-0 recruit with 30% chance when at least 500 gold remains, the slot is
        // empty and the roster is below AthleteLimit.
        if (remainGold >= 500 && today.Recruits[0].NowState == RecruitInfo.State.Empty && today.Facility.AthleteLimit > Athletes.Count && UnityEngine.Random.Range(0f, 1f) <= 0.3f)
        {
            // ReSharper disable once PossibleUnintendedReferenceComparison
            RecruitConfig type;
            // Draws recruit configs until one whose tab bit is set in RecruitUsable.
            do
            {
                type = Store.Global.Config.Recruits.RandomSelect(default(UnityRandom));
                today.Recruits[0].Tab = Store.Global.Config.Recruits.FindIndex(r => r == type);
            } while ((today.Facility.RecruitUsable & (1 << today.Recruits[0].Tab)) == 0);

            today.TryRecruit(0);
        }

        // The candidate is hired only if fewer than four athletes have a higher StatSum, i.e. it
        // would rank in the top four; otherwise it is discarded.
        if (today.Recruits[0].NowState == RecruitInfo.State.Result && remainGold > today.Recruits[0].Result.Salary && (today.TodayType & TodayTag.RecruitProcess) != 0)
        {
            if (Athletes.Count(a => a.StatSum > today.Recruits[0].Result.StatSum) < 4)
            {
                today.Recruit(0);
            }
            else
            {
                today.RemoveRecruit(0);
            }
        }
    }

    public void ProcessDay()
    {
        if (UseKey)
        {
            return;
        }

        var today = Store.Global.Get<TodayData>(0);

        // 오늘이 시즌이 시작한 후 첫 날인 경우 
        if (today.AfterStart == today.Time.Day && UnityEngine.Random.Range(0f, 1f) <= 0.5f)
        {
            ChangeMember();
        }

        // Belong follows list position: with PlayerCount 4 and six athletes, indices 4 and 5 go to
        // the academy; the roster needs at least PlayerCount athletes.
        for (var i = 0; i < today.PlayerCount; i++)
        {
            Athletes[i].Belong = AthleteBelong.FirstTeam;
        }

        for (var i = today.PlayerCount; i < Athletes.Count; i++)
        {
            Athletes[i].Belong = AthleteBelong.Academy;
        }

        var team = Store.Global.Config.FindTeam(NameKey);

        foreach (var athlete in Athletes)
        {
            Store.Global.Get<AIGrowthData>(0).AdjustAthlete(team.TeamStatLevel, athlete);
        }
    }

    private void ChangeMember()
    {
        var team = Store.Global.Config.FindTeam(NameKey);

        // A random member is removed, which also deletes it from the store for this non-UseKey
        // team; a replacement from the config team is adjusted against the remaining roster and
        // added.
        var target = Athletes.RandomSelect(default(UnityRandom));
        RemoveAthlete(target);

        var result = team.CreateAthlete();

        Store.Global.Get<AIGrowthData>(0).Adjust(result, Athletes);
        AddAthlete(result);
    }

    public void ResetStrategy()
    {
        if (ID == 0) return;

        Strategy = new Strategy();

        // Base level is the competition level minus one, defaulting to Brass; Hard adds 1, Unfair
        // adds 3, and thresholds 0, 1 and 2 unlock random timing, combo and distance, so level 3
        // randomizes all three.
        var level = (Participating?.Info.Level ?? (int)TournamentLevel.Brass) - 1;

        var gamePlusData = Store.Global.Get<GamePlusData>(0);
        if (gamePlusData != null)
        {
            if (gamePlusData.Difficulty == GameDifficulty.Hard)
            {
                level++;
            }

            if (gamePlusData.Difficulty == GameDifficulty.Unfair)
            {
                level += 3;
            }
        }

        if (level > 0)
        {
            Strategy.Timing = (StrategyUltTiming)UnityEngine.Random.Range(0, (int)StrategyUltTiming.Max);
        }

        if (level > 1)
        {
            Strategy.Combo = (StrategyUltCombo)UnityEngine.Random.Range(0, (int)StrategyUltCombo.Max);
        }

        if (level > 2)
        {
            Strategy.Distance = (StrategyAllyDistance)UnityEngine.Random.Range(0, (int)StrategyAllyDistance.Max);
        }
    }

    public void ProcessSeason()
    {
        if (UseKey)
        {
            return;
        }

        ChangeMember();

        ResetStrategy();
    }

    public override void Init(Config config)
    {
        base.Init(config);

        // Outside an online game team 0 becomes the UseKey team, which ProcessDay and
        // ProcessSeason skip and AddAthlete places in the academy.
        if (NetworkHandler.Instance.State.IsInGame() == false && ID == 0)
        {
            UseKey = true;
        }
    }
}
