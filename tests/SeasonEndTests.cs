using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The scenes a career passes at a season's end, each from a save on its day: the season result after
/// an award day's popup, and the ending after a Worlds title; each goes back to the career on the next day. The
/// season's last day (48) goes into the next season's first.</summary>
[Collection("Engine")]
public class SeasonEndTests : ProgramTest, IClassFixture<SeasonEndTests.Saves>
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

    /// <summary>One career for the tests: saved on the day of its Worlds final, and (the days played as AutoRun
    /// plays them) on the Worlds' award day after it and on the season's last day, its news unread.</summary>
    public class Saves : IDisposable
    {
        public readonly string Final = Path.Combine(Path.GetTempPath(), "final-" + Guid.NewGuid().ToString("N"));
        public readonly string AwardDay = Path.Combine(Path.GetTempPath(), "award-" + Guid.NewGuid().ToString("N"));
        public readonly string LastDay = Path.Combine(Path.GetTempPath(), "last-" + Guid.NewGuid().ToString("N"));
        readonly string[] cloud = Steamworks.SteamRemoteStorage.Files.ToArray();

        public Saves()
        {
            WorldsFinal(LastDay);
            Copy(LastDay, Final);
            var today = Store.Global.Get<TodayData>(0);
            PlayDay(today);
            Read(today);
            Store.Global.SaveFile();
            Copy(LastDay, AwardDay);
            for (PlayDay(today); today.Time.Day < 48; PlayDay(today)) Read(today);
            EngineHost.Reset();
            Store.Global = null;
        }

        public void Dispose()
        {
            foreach (var file in Steamworks.SteamRemoteStorage.Files.Except(cloud).ToList()) Steamworks.SteamRemoteStorage.FileDelete(file);
            Directory.Delete(Final, true);
            Directory.Delete(AwardDay, true);
            Directory.Delete(LastDay, true);
        }
    }

    readonly Saves saves;

    public SeasonEndTests(Saves saves) => this.saves = saves;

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
        // The award popup (Y; closed by B, then by its third button), then its first button (A): the season result, then
        // the home screen.
        Assert.True(StartTests.Run(program, () => scenes.Count == 2, 1200, "Y", "B", "Y", "Right", "Right", "A", "Y", "A"));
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
        // The final won (as AutoRun plays it), then the Worlds board as the match's end shows it, with the final's
        // score; its confirm (A): the ending.
        GameRunner.RunAutoSchedule(final, true, final.BlueTeam.ID == 0 ? GamePlayType.Win : GamePlayType.Lose);
        var board = ((MatchHandler)program.RootComponent).FinalResult;
        board.Init();
        Assert.True(StartTests.Run(program, () => board.Worlds.Final.Any(s => s.Score.text == final.BlueScore.ToString()), 600));
        Assert.True(StartTests.Run(program, () => SceneManager.GetActiveScene().name == "EndingScene", 600, "A"));
        Assert.True(today.SeeEnding);
        // Its confirm: the day advance, the home screen.
        program.Press("MatchRankBoard.Next");
        Assert.True(StartTests.Run(program, () => SceneManager.GetActiveScene().name == "InGameScene", 1200));
        var saved = Saved();
        Assert.Equal(41, saved.Time.Day);
        Assert.True(saved.SeeEnding);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LastDayGoesIntoTheNextSeasonsFirstDay()
    {
        Copy(saves.LastDay, folder);
        var program = new Program(folder);
        program.Load("InGameScene");
        var scenes = new List<string>();
        EngineHost.SceneLoadRequested += scenes.Add;
        var today = Store.Global.Get<TodayData>(0);
        var season = today.Time.Season;
        Assert.Equal(48, today.Time.Day);
        // B closes the day's news; Y opens the contracts: all renewed, Menu confirms.
        Assert.True(StartTests.Run(program, () => Syvovan.UI.FocusStack.Top?.name == "Main" && today.News.Count == 0 && program.KeysTaken, 3000, "B"));
        foreach (var key in new[] { "Y", "Ver2.ContractNewsContents.AllOk", "Menu" }) program.Press(key);
        Assert.True(StartTests.Run(program, () => today.NewsAll.OfType<ContractNews>().Single().IsComplete && program.KeysTaken, 3000));
        // B closes it, Y A: the day advance, the home screen on the next season's first day.
        foreach (var key in new[] { "B", "Y", "A" }) program.Press(key);
        Assert.True(StartTests.Run(program, () => scenes.Count == 1, 3000));
        Assert.Equal("InGameScene", scenes[0]);
        var saved = new Store(Store.Global.Config, "recent.tfm", true);
        Assert.Equal((season + 1, 1), (saved.Get<TodayData>(0).Time.Season, saved.Get<TodayData>(0).Time.Day));
        Assert.NotNull(saved.QuerySingle<Competition>(c => c.Season == season + 1 && c.Teams.Any(t => t.ID == 0)));
        Assert.Empty(EngineHost.Exceptions);
    }
}
