/*
 * Drives whole careers through the game's own entry points and checks what comes out. NewCareer
 * points the global Store at a fresh slot and has GameData.CreateNewGame fill it, and most tests
 * start from that. PlayDay acts as the home screen for one day, so loops over it carry a career
 * through a league season, the Worlds and into the next season. Store.Global, the prefs and the
 * engine host are shared by every test, so the tests sit in the Engine collection, which xUnit
 * never runs in parallel with itself. Each test installs its own Store.Global before it reads
 * anything.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A career as the game runs it: made by GameData.CreateNewGame (NewGamePanel.StartGame) or
/// TestStarter, advanced by TodayData.ToNext, saved and loaded by Store.
/// </summary>
[Collection("Engine")]
public class CareerTests : EngineTest
{
    Store NewCareer()
    {
        // The tick count gives each call its own slot name, so a career normally never reuses an
        // earlier test's file.
        var slot = $"slot_{DateTime.UtcNow.Ticks}.tfm";
        // RecentPlaying is set before the Store is built. NewCareerHoldsThePlayerTeamAndTheLeagues
        // later checks that the file it names exists.
        FileHandler.SetPrefsString("RecentPlaying", slot);
        Store.Global = new Store(config, slot, false);
        // The player's team ends up as TeamInfo ID 0, which is how PlayDay and the tests find it.
        GameData.CreateNewGame(new TeamInfo { NameKey = "Mine", Symbol = 3 }, "Coach", 1, config, config.Hair);
        return Store.Global;
    }

    /// <summary>
    /// One day as the home screen runs it: the player's matches are played (by strength here, or
    /// simulated with their stats kept, as the match screen keeps them), the others by the
    /// background runner, then the day advances.
    /// </summary>
    internal static void PlayDay(Store store, GamePlayType type = GamePlayType.Stat)
    {
        var today = store.Get<TodayData>(0);
        // Takes the player's unplayed matches from this season up to today, including ones left
        // over from earlier days. Matches whose teams are still null are skipped.
        foreach (var m in store.Query<MatchSchedule>(s => !s.IsPlaying && s.BlueTeam != null && s.RedTeam != null
                     && (s.BlueTeam.ID == 0 || s.RedTeam.ID == 0) && s.Date.Season == today.Time.Season && s.Date.Day <= today.Time.Day))
            GameRunner.RunAutoSchedule(m, type == GamePlayType.Simulation, type);
        // Setting Run to 1 lets the runner play the day's other matches.
        // RunnerPlaysTheDaysOtherMatchesOnceTheDayRuns shows that nothing is played while Run is
        // unset.
        today.Time.Run = 1;
        // Pending matches are played here on the spot rather than over engine frames, so the whole
        // day is finished before ToNext moves the calendar on.
        foreach (var m in ScheduleRunner.Pending(today))
            ScheduleRunner.Play(m);
        TodayData.ToNext();
    }

    [Fact]
    public void NewCareerHoldsThePlayerTeamAndTheLeagues()
    {
        var store = NewCareer();
        var team = store.Get<TeamInfo>(0);
        Assert.Equal("Mine", team.NameKey);
        Assert.True(team.UseKey);
        Assert.False(store.Get<TodayData>(0).IsPlayTutorial);
        Assert.Equal(config.StartMember.Count, team.Athletes.Count);
        Assert.All(team.Athletes, a => Assert.Equal(AthleteBelong.FirstTeam, a.Belong));

        var leagues = store.GetAll<LeagueInfo>();
        // The leagues come in level order, so leagues[0] is the level-1 league that holds the
        // player's team.
        Assert.Equal(new[] { 1, 2, 3, 4 }, leagues.Select(l => l.Level));
        Assert.All(leagues, l => Assert.Equal(10, l.Teams.Count));
        Assert.Contains(team, leagues[0].Teams);
        Assert.IsType<League>(team.Participating);
        Assert.Equal(15, store.Get<TodayData>(0).Worlds.Count);
        // A double round robin of 10 teams, and the first season's practice match.
        Assert.Equal(90, store.Count<MatchSchedule>(m => m.Competition == team.Participating));
        Assert.True(FileHandler.Exists(FileHandler.GetPrefsString("RecentPlaying")));
    }

    [Fact]
    public void NewGamePlusOptionsShapeTheCareer()
    {
        Store.Global = new Store(config, "slot_plus.tfm", false);
        var plus = new GamePlusData { Champion = ChampionPatchType.Total, Term = PatchTerm.Often, PlayerCount = 3 };
        GameData.CreateNewGame(new TeamInfo { NameKey = "Mine", Symbol = -1, CustomLogo = new CustomLogoData() }, "Coach", 0, config, config.Hair, plus);

        var store = Store.Global;
        var today = store.Get<TodayData>(0);
        Assert.Same(plus, store.Get<GamePlusData>(0));
        Assert.Equal(3, today.PlayerCount);
        Assert.True(today.IsPlayTutorial);
        // No practice match, every champion from the first patch, a patch mid-way in each half.
        Assert.Empty(store.Query<MatchSchedule>(m => m.Competition == null));
        Assert.Equal(config.Game.Champions.Count, config.Game.GetChampionsByPatch(1).Count);
        // 7 + 9 / 2 is 11 with integer division, the middle of the first block of league days (7
        // to 15).
        Assert.NotEqual(0, today.Days[7 + 9 / 2] & (int)DayType.PatchPriceMid);
    }

    [Fact]
    public void RunAutoSchedule_PlaysTheSetsAndAppliesTheResult()
    {
        var schedule = NewCareer().Query<MatchSchedule>(m => m.Competition is League).First();

        GameRunner.RunAutoSchedule(schedule, false, GamePlayType.Simulation);

        Assert.True(schedule.IsPlaying);
        // Sets stop once one side reaches NeedWin, so the higher score equals it. With NeedWin 2
        // the result is 2-0 or 2-1.
        Assert.Equal(schedule.NeedWin, Mathf.Max(schedule.BlueScore, schedule.RedScore));
        Assert.True(schedule.BlueKill + schedule.RedKill > 0);
        Assert.NotNull(schedule.Winner);
    }

    [Fact]
    public void TestStarterStartsAtTheChosenLevel()
    {
        // The starter's fields must be set before the frame runs. That one RunFrame is what builds
        // the career and requests the scene load checked below.
        var go = new GameObject("Starter");
        var starter = go.AddComponent<TestStarter>();
        starter.Config = config;
        starter.Level = LeagueLevel.Pro;
        starter.Gold = 1000;
        EngineHost.RunFrame();

        var store = Store.Global;
        var team = store.Get<TeamInfo>(0);
        Assert.Equal(4, team.Participating.Info.Level);
        Assert.Equal(4, store.Get<TodayData>(0).PlayerCount);
        Assert.Equal(1000, store.Get<TodayData>(0).Gold);
        Assert.Equal("InGameScene", EngineHost.TakeSceneLoadRequest());
    }

    [Fact]
    public void CalendarFollowsTheLeagueSize()
    {
        var today = NewCareer().Get<TodayData>(0);
        // The low three bits hold the base day type. Higher bits are flags such as RecruitPeriod
        // and WorldsWeek, tested with &.
        int Base(int day) => today.Days[day] & 7;
        // 10 teams: league days 7-15 and 22-30, playoff room on 31-34, awards and Worlds draw on 35.
        Assert.All(Enumerable.Range(7, 9).Concat(Enumerable.Range(22, 9)), d => Assert.Equal((int)DayType.League, Base(d)));
        Assert.All(Enumerable.Range(16, 6), d => Assert.NotEqual(0, today.Days[d] & (int)DayType.RecruitPeriod));
        Assert.Equal((int)DayType.LastDay, Base(35));
        Assert.NotEqual(0, today.Days[35] & (int)DayType.WorldsWeek);
        Assert.Equal((int)DayType.LastDay, Base(41));
        Assert.NotEqual(0, today.Days[48] & (int)DayType.PatchPricePre);
        // The distinct league match days must be exactly League.LeagueDays(10, 2), which ties the
        // calendar to the schedule.
        Assert.Equal(League.LeagueDays(10, 2), Store.Global.Query<MatchSchedule>(m => m.Competition is League).Select(m => m.Date.Day).Distinct().OrderBy(d => d));
    }

    [Fact]
    public void StandingsOrderByWinsThenSetDifference()
    {
        var store = NewCareer();
        var league = (League)store.Get<TeamInfo>(0).Participating;
        var day7 = store.Query<MatchSchedule>(m => m.Competition == league && m.Date.Day == 7);
        // Both day-7 matches are won by the blue team, 2-0 and 2-1. The two winners tie on wins,
        // and set difference (+2 against +1) puts the 2-0 winner first. The 2-0 loser, at -2 while
        // the idle teams sit at 0, ranks last.
        day7[0].ApplyMatchResult(2, 0, 10, 2);
        day7[1].ApplyMatchResult(2, 1, 8, 7);
        var first = league.Ranked();
        Assert.Equal(day7[0].BlueTeam, first[0]);
        Assert.Equal(day7[1].BlueTeam, first[1]);
        Assert.Equal(1, league.GetRank(day7[0].BlueTeam));
        Assert.Equal(league.Teams.Count, league.GetRank(day7[0].RedTeam));
        // With 10 teams, the demoted teams are the last two in the ranking.
        Assert.Equal(league.Ranked().Skip(8), league.GetDemoted());
    }

    [Fact]
    public void SeasonPlaysEveryMatchAndRollsOver()
    {
        var store = NewCareer();
        var today = store.Get<TodayData>(0);
        var team = store.Get<TeamInfo>(0);
        var league = (League)team.Participating;
        var amateur = store.Get<LeagueInfo>(0);
        var semiPro = store.Get<LeagueInfo>(1);
        var gold = today.Gold;

        while (today.Time.Day < 36)
            PlayDay(store);
        // The league's awards on day 35, paid the day after; Worlds starts the same day.
        Assert.Equal((int)DayType.LastDay | (int)DayType.WorldsWeek, today.Days[35]);
        Assert.Same(league, today.LastResult.Competition);
        Assert.Equal(league.Winner, today.LastResult.Winner);
        Assert.Equal(league.GetPromoted(), today.LastResult.Promote);

        // Playing on to day 48 finishes the playoff and the Worlds that started on day 35.
        while (today.Time.Day < 48)
            PlayDay(store);

        Assert.All(store.Query<MatchSchedule>(m => m.Competition == league), m => Assert.True(m.IsPlaying));
        // 18 is 2 games against each of the 9 other teams.
        Assert.Equal(18, league.GetMatchResult(team).Win + league.GetMatchResult(team).Lose);
        Assert.True(league.IsEnd);
        Assert.Equal(5, league.Playoff.Teams.Count);
        Assert.Equal(5, league.Playoff.ResultRank.Count);
        Assert.True(today.NowSeasonStat.LeagueEnd);
        var worlds = store.QuerySingle<Competition>(c => c is Tournament);
        Assert.True(worlds.IsEnd);
        Assert.Equal(16, worlds.Teams.Count);
        Assert.Same(worlds, today.LastResult.Competition);
        Assert.NotEqual(gold, today.Gold);

        // The playoff's finalists go up; the league above, which played no match, sends down its
        // two weakest teams.
        var promoted = league.GetPromoted();
        Assert.Equal(new[] { league.Winner, league.Second }, promoted);
        // The list is copied before the rollover, because semiPro.Teams changes when teams move
        // between leagues.
        var upper = semiPro.Teams.ToList();
        // This PlayDay carries the career from day 48 into season FirstSeason + 1, day 1.
        PlayDay(store);

        Assert.Equal(TodayData.FirstSeason + 1, today.Time.Season);
        Assert.Equal(1, today.Time.Day);
        Assert.All(promoted, t => Assert.Contains(t, semiPro.Teams));
        // Exactly two teams from the old upper league now sit in the lower one, which still holds
        // 10.
        Assert.Equal(2, amateur.Teams.Count(upper.Contains));
        Assert.Equal(10, amateur.Teams.Count);
        // The finished season's matches are gone, and the new season again has 90 league matches
        // for the player's league.
        Assert.Empty(store.Query<MatchSchedule>(m => m.Date.Season == TodayData.FirstSeason));
        Assert.Equal(90, store.Count<MatchSchedule>(m => m.Competition == team.Participating));
    }

    [Fact]
    public void RunnerPlaysTheDaysOtherMatchesOnceTheDayRuns()
    {
        var store = NewCareer();
        var today = store.Get<TodayData>(0);
        // ToNext alone moves the calendar without playing any match, up to the first league day.
        while (today.Time.Day < 7)
            TodayData.ToNext();
        // The runner is set up first. The three frames that follow show it plays nothing while Run
        // is still unset.
        ScheduleRunner.Ensure();
        var day = store.Query<MatchSchedule>(m => m.Competition is League && m.Date.Day == 7);
        var others = day.Where(m => m.BlueTeam.ID != 0 && m.RedTeam.ID != 0).ToList();

        EngineHost.RunFrames(3);
        Assert.All(day, m => Assert.False(m.IsPlaying));
        today.Time.Run = 1;
        // Every non-player match must be played within the 50-frame limit, or RunUntil reports
        // failure.
        Assert.True(EngineHost.RunUntil(() => others.All(m => m.IsPlaying), 50));
        // An average progress of 1 means each of those matches reached full progress.
        Assert.Equal(1, others.Average(m => m.Progress));
        // The player's own match waits for the player.
        Assert.Single(day, m => !m.IsPlaying);
    }

    [Fact]
    public void SaveLoadsBackEqual()
    {
        var store = NewCareer();
        // Eight days are played before saving, so the file holds a career in progress rather than
        // a fresh one.
        for (int i = 0; i < 8; i++)
            PlayDay(store);
        store.SaveFile("slot_test.tfm");
        var today = store.Get<TodayData>(0);
        var team = store.Get<TeamInfo>(0);

        // Passing true loads the saved slot, while the careers built above pass false.
        var loaded = new Store(config, "slot_test.tfm", true);
        var loadedToday = loaded.Get<TodayData>(0);
        Assert.Equal(today.Time.Day, loadedToday.Time.Day);
        Assert.Equal(today.Gold, loadedToday.Gold);
        Assert.Equal(today.Days, loadedToday.Days);
        Assert.Equal(team.Athletes.Select(a => a.Name), loaded.Get<TeamInfo>(0).Athletes.Select(a => a.Name));
        Assert.Equal(store.Count<MatchSchedule>(m => m.IsPlaying), loaded.Count<MatchSchedule>(m => m.IsPlaying));
        // A loaded athlete's Team must be the same object the loaded store returns for ID 0, so
        // references are shared after loading rather than duplicated.
        var league = loaded.Get<TeamInfo>(0).Athletes[0].Team;
        Assert.Same(loaded.Get<TeamInfo>(0), league);

        // ReadPreview is static: it gets the summary straight from the named file, with no Store
        // loaded.
        var preview = Store.ReadPreview("slot_test.tfm");
        Assert.Equal("Mine", preview.Name);
        Assert.Equal(1, preview.LeagueLevel);
        Assert.Equal(TodayData.FirstSeason, preview.Year);
        Assert.Equal(today.Gold, preview.Gold);
        var result = ((League)team.Participating).GetMatchResult(team);
        Assert.Equal(result.Win, preview.Win);
        Assert.Equal(((League)team.Participating).GetRank(team), preview.Rank);
    }
}
