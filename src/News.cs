/*
 * Defines the news items the game shows on given SeasonTime dates. A base record holds
 * localization keys, their string parameters and a date. Subclasses each report a distinct Type
 * number, and those with an IsComplete flag need confirmation until it is set. Most subclasses
 * only store what the caller passes. MetaReportNews and EventMatchRequestNews instead build their
 * contents in the constructor from global state read through Store.Global. MetaReportNews starts
 * its analysis at the last PatchNews in today's news list, so its report depends on patch items
 * already being in that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TFM;
using UnityEngine;

/// <summary>
/// Base news item: title and contents localization keys with their substitution parameters, plus a
/// date. It reports Type 0 and needs no confirmation unless a subclass overrides those members.
/// </summary>
[Serializable]
public class News
{
    public string TitleKey;
    public Dictionary<string, string> TitleParam;
    public string ContentsKey;
    public SeasonTime Date;

    public News(SeasonTime date, string titleKey, Dictionary<string, string> titleParam, string contentsKey, Dictionary<string, string> contentsParam)
    {
        // Builds a fresh SeasonTime from the given season and day rather than keeping the caller's
        // instance.
        Date = new SeasonTime(date.Season, date.Day);
        TitleKey = titleKey;
        // The parameter dictionaries are stored as passed, so the caller and this item share the
        // same dictionary objects.
        TitleParam = titleParam;
        ContentsKey = contentsKey;
        ContentsParam = contentsParam;
    }

    public virtual int Type => 0;

    public virtual bool NeedConfirm => false;

    /// <summary>
    /// The private setter means ContentsParam is assigned only by the constructor above; subclasses
    /// can still override the getter.
    /// </summary>
    public virtual Dictionary<string, string> ContentsParam { get; private set; }
}

[Serializable]
public class SponserNews : News
{
    /// <summary>
    /// NeedConfirm below stays true until this flag is set to true.
    /// </summary>
    public bool IsComplete = false;
    public List<Sponser> Sponsers;

    /// <summary>
    /// Both parameter dictionaries start empty, so the sponsor keys get no substitutions, and the
    /// candidate list is kept by reference.
    /// </summary>
    public SponserNews(SeasonTime date, List<Sponser> cand) : base(date, "news.sponser.title", new Dictionary<string, string>(), "news.sponser.contents", new Dictionary<string, string>())
    {
        Sponsers = cand;
    }

    public override int Type => 3;

    public override bool NeedConfirm => !IsComplete;
}
[Serializable]
public class RosterNews : News
{
    public override int Type => 4;

    /// <summary>
    /// MaxCount and MinCount copy the constructor's max and min, which also reach the contents text
    /// as the "max" and "min" parameters in string form.
    /// </summary>
    public int MaxCount;
    public int MinCount;
    public bool IsComplete = false;
    /// <summary>
    /// TimeKey also forms the localization keys: with "pre" the title key is
    /// "news.roster_pre.title" and the contents key is "news.roster_pre.contents".
    /// </summary>
    public string TimeKey;
    public List<int> FirstTeam;

    /// <summary>
    /// Asks for the first team of a competition stage (timeKey: pre, after, playoff,
    /// championship, event_match); the athletes now in the first team are the proposal.
    /// </summary>
    public RosterNews(SeasonTime date, string league, int season, int min, int max, string timeKey, List<Athlete> athletes)
        : base(date, "news.roster_" + timeKey + ".title", new Dictionary<string, string> { { "league", league }, { "season", season.ToString() } },
            "news.roster_" + timeKey + ".contents", new Dictionary<string, string> { { "league", league }, { "season", season.ToString() }, { "min", min.ToString() }, { "max", max.ToString() } })
    {
        MinCount = min;
        MaxCount = max;
        TimeKey = timeKey;
        // FirstTeam is a snapshot of IDs taken at construction; athletes whose Belong changes
        // later are not reflected here.
        FirstTeam = athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).Select(a => a.ID).ToList();
    }

    public override bool NeedConfirm => !IsComplete;
}
[Serializable]
public class ContractNews : News
{
    public bool IsComplete = false;

    /// <summary>
    /// Ok and Cancel are sets of int IDs, so adding the same ID twice leaves a single entry; both
    /// start empty.
    /// </summary>
    public HashSet<int> Ok = new HashSet<int>();
    public HashSet<int> Cancel = new HashSet<int>();
    public ContractNews(SeasonTime date) : base(date, "news.contract.title", new Dictionary<string, string>(), "news.contract.contents", new Dictionary<string, string>())
    {
    }

    public override int Type => 5;

    public override bool NeedConfirm => !IsComplete;
}
[Serializable]
public class PatchNews : News
{
    public List<string> NewChamps;
    public List<PatchData> Patches;
    /// <summary>
    /// The contents key is empty, and the item's data sits in NewChamps and Patches. MetaReportNews
    /// takes the Date of the last PatchNews in today's news list as the start of its game window.
    /// </summary>
    public PatchNews(SeasonTime date, List<string> newChamps, List<PatchData> patches) : base(date, "news.patch.title", new Dictionary<string, string>(), "", new Dictionary<string, string>())
    {
        NewChamps = newChamps;
        Patches = patches;
    }

    public override int Type => 6;
}
[Serializable]
public class PracticeNews : News
{
    public bool IsComplete = false;
    public List<TeamInfo> Teams;
    public TeamInfo Selected;
    public PracticeNews(SeasonTime date, List<TeamInfo> cand) : base(date, "news.practice.title", new Dictionary<string, string>(), "news.practice.contents", new Dictionary<string, string>())
    {
        Teams = cand;
    }

    public override int Type => 7;

    public override bool NeedConfirm => !IsComplete;
}
[Serializable]
public class InterviewResponse
{
    public AthleteLooks Look;
    public string NameKey;
    public int Answer;
}
[Serializable]
public class InterviewNews : News
{
    public string Key;
    public bool IsComplete = false;
    public int ReporterIndex;
    /// <summary>
    /// Positive and Negative start as empty lists, so responses can be appended straight away.
    /// </summary>
    public List<InterviewResponse> Positive = new List<InterviewResponse>();
    public List<InterviewResponse> Negative = new List<InterviewResponse>();
    public int AnswerIndex;
    public List<int> Types;

    /// <summary>
    /// The contents key is the fixed "pre_ask" variant with no parameters; Types is kept by
    /// reference.
    /// </summary>
    public InterviewNews(SeasonTime date, string key, int reporterIndex, List<int> types) : base(date, "news.interview.title", new Dictionary<string, string>(), "news.interview.pre_ask", new Dictionary<string, string>())
    {
        Key = key;
        ReporterIndex = reporterIndex;
        IsComplete = false;
        Types = types;
    }

    public override int Type => 8;

    public override bool NeedConfirm => !IsComplete;
}
[Serializable]
public class GlobalBanNews : News
{
    public string Ban;
    
    /// <summary>
    /// Ban is stored as given; the contents key is the "contents_pre" variant and both parameter
    /// dictionaries are empty.
    /// </summary>
    public GlobalBanNews(SeasonTime date, string ban) : base(date, "news.global_ban.title", new Dictionary<string, string>(), "news.global_ban.contents_pre", new Dictionary<string, string>())
    {
        Ban = ban;
    }

    public override int Type => 9;
}
/// <summary>
/// Pairs a top-ranked champion with a rival. VsWin and VsLose count games where the two were on
/// opposite sides, from the rival's point of view.
/// </summary>
[Serializable]
public class MetaChampion
{
    public ChampionRankStat Meta;
    public ChampionRankStat Counter;
    public int VsWin;
    public int VsLose;
}
/// <summary>
/// Duo accumulates only games where Champ1 and Champ2 were picked on the same side.
/// </summary>
[Serializable]
public class SynergyChampion
{
    public ChampionRankStat Champ1;
    public ChampionRankStat Champ2;
    public ChampionRankStat Duo;
}
[Serializable]
public class MetaReportNews : News
{
    public List<MetaChampion> Meta;
    public List<SynergyChampion> Synergy;
    public Dictionary<ChampionCategory, int> CategoryPick;

    public override int Type => 10;

    /// <summary>
    /// when is "pre" (mid first half) or "after" (mid second half).
    /// </summary>
    public MetaReportNews(SeasonTime date, string when)
        : base(date, "news.meta_report.title", new Dictionary<string, string>(), $"news.meta_report.{when}.contents", new Dictionary<string, string>())
    {
        // These collections must exist before CreateReport runs, because it writes into
        // CategoryPick, Meta and Synergy. With when = "pre", the contents key is
        // "news.meta_report.pre.contents".
        Meta = new List<MetaChampion>();
        Synergy = new List<SynergyChampion>();
        CategoryPick = new Dictionary<ChampionCategory, int>();
        CreateReport();
    }

    public int GetCategoryCount(ChampionCategory category)
    {
        // A category with no picks in the window never gets a key in CategoryPick, so it reads as
        // 0.
        if (CategoryPick.ContainsKey(category))
            return CategoryPick[category];

        return 0;
    }

    /// <summary>
    /// Sums the five listed categories; any category outside these five is not included in the
    /// total.
    /// </summary>
    public int TotalCount => GetCategoryCount(ChampionCategory.Melee) + GetCategoryCount(ChampionCategory.Ranger) + GetCategoryCount(ChampionCategory.Magic) + GetCategoryCount(ChampionCategory.Assassin) + GetCategoryCount(ChampionCategory.Priest);

    private void CreateReport()
    {
        var config = Store.Global.Config.Game;
        // One ChampionRankStat per champion in today's patch, named after it; the loop below feeds
        // each one every game in the window through Add.
        var champStats = config.GetChampionsByPatch(Store.Global.Get<TodayData>(0).Patch).Select(c => new ChampionRankStat(null, c.Name)).ToList();
        
  
        var patches = Store.Global.Get<TodayData>(0).NewsAll.Where(news => news is PatchNews).ToList();
        // The window starts at the Date of the last PatchNews in list order, or at day 1 of
        // TodayData.FirstSeason when no patch news exists.
        var patchDate = patches.Count == 0 ? new SeasonTime(TodayData.FirstSeason, 1) : patches[patches.Count - 1].Date;

        // Keeps games from a later season, or from the patch season on or after the patch day.
        // With a patch on season 2 day 10: season 2 day 9 is excluded, season 2 day 10 is kept,
        // and season 3 day 1 is kept.
        var allDatas = Store.Global.Query<GameStat>(d => d.Season > patchDate.Season ? true : d.Season == patchDate.Season && d.Day >= patchDate.Day).ToList();

        foreach (var stat in allDatas)
        {
            // Every pick on either side adds one to its champion's category, so a game with five
            // picks per side adds ten in total.
            foreach(var pick in stat.BluePick)
            {
                var c = config.GetChampionByName(pick).Category;
                if (CategoryPick.ContainsKey(c))
                {
                    CategoryPick[c] += 1;
                }
                else
                {
                    CategoryPick.Add(c, 1);
                }
            }
            foreach (var pick in stat.RedPick)
            {
                var c = config.GetChampionByName(pick).Category;
                if (CategoryPick.ContainsKey(c))
                {
                    CategoryPick[c] += 1;
                }
                else
                {
                    CategoryPick.Add(c, 1);
                }
            }
            foreach (var champ in champStats)
            {
                champ.Add(stat);
            }
        }
        var totalGame = allDatas.Count;
        // Ranks champions by pick count, capped at a third of the games, times win count, highest
        // first, with ties broken by higher WinRate. With 30 games the cap is 10: 15 picks and 8
        // wins scores 80, while 6 picks and 5 wins scores 30.
        champStats.Sort((a, b) =>
        {
            var bScore = Mathf.Min(b.PickCount, totalGame / 3) * (b.WinCount);
            var aScore = Mathf.Min(a.PickCount, totalGame / 3) * (a.WinCount);
            if (aScore == bScore)
                return b.WinRate.CompareTo(a.WinRate);

            return bScore.CompareTo(aScore);
        });

        // Only the three best-ranked champions get a Meta entry; each is paired with every other
        // patch champion as a possible counter.
        foreach (var champ in champStats.Take(3).ToList())
        {
            var allMetas = new List<MetaChampion>();
            foreach (var champ2 in champStats)
            {
                if (champ2.Name == champ.Name)
                    continue;

                allMetas.Add(new MetaChampion()
                {
                    Counter = champ2,
                    Meta = champ,
                });
            }

            foreach (var meta in allMetas)
            {
                foreach (var stat in allDatas)
                {
                    // VsWin counts games where the counter's side beat the meta champion's side:
                    // with the meta pick on blue, a Red win.
                    if (stat.BluePick.Contains(meta.Meta.Name) && stat.RedPick.Contains(meta.Counter.Name))
                    {
                        if (stat.WinTeam == TeamType.Red)
                        {
                            meta.VsWin += 1;
                        }
                        else
                        {
                            meta.VsLose += 1;
                        }
                    }
                    else if (stat.RedPick.Contains(meta.Meta.Name) && stat.BluePick.Contains(meta.Counter.Name))
                    {
                        if (stat.WinTeam == TeamType.Blue)
                        {
                            meta.VsWin += 1;
                        }
                        else
                        {
                            meta.VsLose += 1;
                        }
                    }
                }
            }
            // Drops rivals that never met this champion, then keeps the rival with the best score:
            // VsWin rate times games capped at 5. For example, 3 wins in 4 games scores 3.0 and
            // beats 2 wins in 2 games, which scores 2.0.
            allMetas = allMetas.Where(c => c.VsWin + c.VsLose > 0).ToList();
            this.Meta.Add(allMetas.MaxBy(v => ((float)v.VsWin / (v.VsWin + v.VsLose)) * Mathf.Min((v.VsWin + v.VsLose), 5)));


            var synergies = new List<SynergyChampion>();

            // Builds every unordered pair of patch champions; starting j at i + 1 lists each pair
            // once and never pairs a champion with itself.
            for (int i = 0; i < champStats.Count; i++)
            {
                for (int j = i + 1; j < champStats.Count; j++)
                {
                    synergies.Add(new SynergyChampion()
                    {
                        Champ1 = champStats[i],
                        Champ2 = champStats[j],
                        Duo = new ChampionRankStat(default, default),
                    });
                }
            }

            foreach (var syn in synergies)
            {
                foreach (var game in allDatas)
                {
                    // A game counts once for the pair when both were picked on blue, otherwise
                    // when both were on red. Kills, deaths and assists are summed from the
                    // ChampStat entries of either champion.
                    if (game.BluePick.Contains(syn.Champ1.Name) && game.BluePick.Contains(syn.Champ2.Name))
                    {
                        syn.Duo.GameCount += 1;
                        syn.Duo.PickCount += 1;

                        if (game.WinTeam == TeamType.Blue)
                        {
                            syn.Duo.WinCount += 1;
                        }

                        foreach (var stat in game.ChampStat)
                        {
                            if (stat.Stat.Champion == syn.Champ1.Name || stat.Stat.Champion == syn.Champ2.Name)
                            {
                                syn.Duo.Kill += stat.Stat.Kill;
                                syn.Duo.Death += stat.Stat.Death;
                                syn.Duo.Assist += stat.Stat.Assist;
                            }
                        }

                    }
                    else if (game.RedPick.Contains(syn.Champ1.Name) && game.RedPick.Contains(syn.Champ2.Name))
                    {
                        syn.Duo.GameCount += 1;
                        syn.Duo.PickCount += 1;

                        if (game.WinTeam == TeamType.Red)
                        {
                            syn.Duo.WinCount += 1;
                        }

                        foreach (var stat in game.ChampStat)
                        {
                            if (stat.Stat.Champion == syn.Champ1.Name || stat.Stat.Champion == syn.Champ2.Name)
                            {
                                syn.Duo.Kill += stat.Stat.Kill;
                                syn.Duo.Death += stat.Stat.Death;
                                syn.Duo.Assist += stat.Stat.Assist;
                            }
                        }
                    }
                }
            }
            synergies = synergies.Where(syn => syn.Duo.GameCount > 0).ToList();
            // Orders pairs by WinRate times games capped at 10, highest first, and keeps the top
            // two. A WinRate of 0.6 over 20 games scores 6 and ranks above 1.0 over 4 games, which
            // scores 4.
            synergies.Sort((l, r) => (r.Duo.WinRate * Mathf.Min(10, r.Duo.GameCount)).CompareTo(l.Duo.WinRate * Mathf.Min(10, l.Duo.GameCount)));
            Synergy = synergies.Take(2).ToList();
        }
    }
}
[Serializable]
public class EventMatchRequestNews : News
{
    public bool IsComplete = false;

    public List<EventMatchData> Matches;
    public int Selected;

    public EventMatchRequestNews(SeasonTime date) : base(date, "news.event_match_request.title", new Dictionary<string, string>(), "news.event_match_request.contents", new Dictionary<string, string>())
    {
        CreateMatches();
    }

    public override int Type => 11;

    public override bool NeedConfirm => !IsComplete;

    private void CreateMatches()
    {
        // Nine fixed event types are always candidates; a CategoryBan entry may be added below.
        var events = new List<EventMatchData>()
        {
            new EventMatchData()
            {
                Type = EventMatchType.Damage,
            },
            new EventMatchData()
            {
                Type = EventMatchType.Defence,
            },
            new EventMatchData()
            {
                Type = EventMatchType.FastAttack,
            },
            new EventMatchData()
            {
                Type = EventMatchType.FastCast,
            },
            new EventMatchData()
            {
                Type = EventMatchType.FastMove,
            },
            new EventMatchData()
            {
                Type = EventMatchType.Lose,
            },
            new EventMatchData()
            {
                Type = EventMatchType.SlowAttack,
            },
            new EventMatchData()
            {
                Type = EventMatchType.SpeedGame,
            },
            new EventMatchData()
            {
                Type = EventMatchType.Weak,
            },
        };
        var categories = new List<ChampionCategory>()
        {
            ChampionCategory.Melee,
            ChampionCategory.Ranger,
            ChampionCategory.Magic,
            ChampionCategory.Priest,
            ChampionCategory.Assassin,
        };

        // Removes a category when the patch has fewer champions outside it than GetNeedChampCount
        // returns for today's ban/pick rule. With 20 patch champions, 6 of them Melee, and a need
        // of 16, only 14 remain without Melee, so Melee is dropped.
        categories.RemoveAll(c =>
        {
            var patch = Store.Global.Get<TodayData>(0).Patch;
            var banNumber = Banpick.BanpickUtil.GetNeedChampCount(Store.Global.Get<TodayData>(0).BanpickRule);
            return Store.Global.Config.Game.GetChampionsByPatch(patch).Count(info => info.Category != c) < banNumber;
        });

        // After the shuffle, categories[0] is a random allowed category, so at most one
        // CategoryBan candidate is added.
        new UnityRandom().Shuffle(categories);
        if (categories.Count > 0)
            events.Add(new EventMatchData()
            {
                Type = EventMatchType.CategoryBan,
                Category = categories[0],
            });


        // Shuffles the nine or ten candidates and keeps three distinct ones, so the CategoryBan
        // entry may or may not be offered.
        new UnityRandom().Shuffle(events);
        Matches = events.Take(3).ToList();
    }
}
[Serializable]
public class TrainingReportNews : News
{
    public override int Type => 12;

    public List<(int, string)> Athletes;

    public TrainingReportNews(SeasonTime date, List<Athlete> athletes) : base(date, "news.training_report.title", new Dictionary<string, string>(), "news.training_report.contents", new Dictionary<string, string>())
    {
        // Captures each athlete's ID together with TrainingNewChamp as they are at construction
        // time.
        Athletes = athletes.Select(a => (a.ID, a.TrainingNewChamp)).ToList();
    }
}
