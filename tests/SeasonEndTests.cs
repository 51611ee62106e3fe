using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The scenes a career passes at a season's end, each from a save on its day: the season result after
/// an award day's popup, and the ending after a Worlds title; each goes back to the career on the next day.</summary>
[Collection("Engine")]
public class SeasonEndTests : IClassFixture<SeasonEndTests.Saves>, IDisposable
{
    /// <summary>A TestStarter Pro career whose days are played as InGameManager.AutoRun plays them (every match of
    /// the day, the player's won), its news read and answered as proposed, up to the day of its Worlds final;
    /// saved in folder. `dotnet Tests.dll worlds-final DIR` makes one in DIR.</summary>
    public static MatchSchedule WorldsFinal(string folder)
    {
        var program = new Program(folder);
        new GameObject("SteamworksHandler", typeof(GogGalaxyManager), typeof(SteamworksHandler));
        program.Options["Level"] = "Pro";
        program.Load("TestStarter");
        while (SceneManager.GetActiveScene().name != "InGameScene") program.Frame();
        var today = Store.Global.Get<TodayData>(0);
        var season = today.Time.Season;
        MatchSchedule final;
        while (true)
        {
            Read(today);
            final = Store.Global.QuerySingle<MatchSchedule>(m => m.Competition is Tournament && m.Round == 3
                && (m.BlueTeam?.ID == 0 || m.RedTeam?.ID == 0) && m.Date.Season == season && m.Date.Day == today.Time.Day);
            if (final != null) break;
            Assert.Equal(season, today.Time.Season);
            PlayDay(today);
        }
        Store.Global.SaveFile();
        return final;
    }

    static void Read(TodayData today)
    {
        while (today.News.Count > 0) today.RemoveNews();
        foreach (var news in today.NewsAll.Where(n => n.NeedConfirm)) news.GetType().GetField("IsComplete").SetValue(news, true);
    }

    static void PlayDay(TodayData today)
    {
        today.Time.Run = 1;
        foreach (var m in Store.Global.Query<MatchSchedule>(s => !s.IsPlaying && s.BlueTeam != null && s.RedTeam != null
                     && s.Date.Season == today.Time.Season && s.Date.Day <= today.Time.Day))
            if (m.BlueTeam.ID == 0 || m.RedTeam.ID == 0) GameRunner.RunAutoSchedule(m, true, m.BlueTeam.ID == 0 ? GamePlayType.Win : GamePlayType.Lose);
            else ScheduleRunner.Play(m);
        TodayData.ToNext();
    }

    /// <summary>One career for both tests: saved on the day of its Worlds final, and (that day played as AutoRun
    /// plays it) on the Worlds' award day after it.</summary>
    public class Saves : IDisposable
    {
        public readonly string Final = Path.Combine(Path.GetTempPath(), "final-" + Guid.NewGuid().ToString("N"));
        public readonly string AwardDay = Path.Combine(Path.GetTempPath(), "award-" + Guid.NewGuid().ToString("N"));
        readonly string[] cloud = Steamworks.SteamRemoteStorage.Files.ToArray();

        public Saves()
        {
            WorldsFinal(AwardDay);
            Copy(AwardDay, Final);
            var today = Store.Global.Get<TodayData>(0);
            PlayDay(today);
            Read(today);
            Store.Global.SaveFile();
            EngineHost.Reset();
            Store.Global = null;
        }

        public void Dispose()
        {
            foreach (var file in Steamworks.SteamRemoteStorage.Files.Except(cloud).ToList()) Steamworks.SteamRemoteStorage.FileDelete(file);
            Directory.Delete(Final, true);
            Directory.Delete(AwardDay, true);
        }
    }

    readonly Saves saves;
    readonly string folder = Path.Combine(Path.GetTempPath(), "season-" + Guid.NewGuid().ToString("N"));

    public SeasonEndTests(Saves saves) => this.saves = saves;

    public void Dispose()
    {
        EngineHost.Reset();
        Store.Global = null;
        Directory.Delete(folder, true);
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (var file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
    }

    TodayData Saved() => new Store(Store.Global.Config, "recent.tfm", true).Get<TodayData>(0);

    [Fact]
    public void AwardDayGoesThroughTheSeasonResultToTheNextDay()
    {
        Copy(saves.AwardDay, folder);
        var program = new Program(folder);
        program.Load("InGameScene");
        var scenes = new List<string>();
        EngineHost.SceneLoadRequested += scenes.Add;
        Assert.Equal((int)DayType.LastDay, Store.Global.Get<TodayData>(0).TodayType & 7);
        // The award popup (Y) and its first button (A): the season result, then the home screen.
        Assert.True(StartTests.Run(program, () => scenes.Count == 2, 1200, "Y", "A"));
        Assert.Equal(new[] { "SeasonResultScene", "InGameScene" }, scenes);
        Assert.Equal(42, Saved().Time.Day);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void WorldsTitleGoesThroughTheEndingToTheNextDay()
    {
        Copy(saves.Final, folder);
        var program = new Program(folder);
        program.Load("MatchScene");
        program.Frame();
        var today = Store.Global.Get<TodayData>(0);
        var final = ((MatchHandler)program.RootComponent).GetSchedule();
        // The final won (as AutoRun plays it), then the results board's confirm (A): the ending.
        GameRunner.RunAutoSchedule(final, true, final.BlueTeam.ID == 0 ? GamePlayType.Win : GamePlayType.Lose);
        ((MatchHandler)program.RootComponent).FinalResult.Next();
        Assert.True(StartTests.Run(program, () => SceneManager.GetActiveScene().name == "EndingScene", 600));
        Assert.True(today.SeeEnding);
        // Its confirm: the day advance, the home screen.
        program.Press("MatchRankBoard.Next");
        Assert.True(StartTests.Run(program, () => SceneManager.GetActiveScene().name == "InGameScene", 1200));
        var saved = Saved();
        Assert.Equal(41, saved.Time.Day);
        Assert.True(saved.SeeEnding);
        Assert.Empty(EngineHost.Exceptions);
    }
}
