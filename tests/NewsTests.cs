using System;
using System.IO;
using System.Linq;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The home screen's news and weekly activities, run by keys in the start's InGameScene.</summary>
[Collection("Engine")]
public class NewsTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "news-" + Guid.NewGuid().ToString("N"));
    readonly string[] cloud = Steamworks.SteamRemoteStorage.Files.ToArray();

    public void Dispose()
    {
        foreach (var file in Steamworks.SteamRemoteStorage.Files.Except(cloud).ToList()) Steamworks.SteamRemoteStorage.FileDelete(file);
        EngineHost.Reset();
        Store.Global = null;
        Directory.Delete(folder, true);
    }

    static bool Run(Program program, Func<bool> done, int frames, params string[] keys) => StartTests.Run(program, done, frames, keys);

    static TodayData Today => Store.Global.Get<TodayData>(0);

    /// <summary>A first-season career as the title's new-game panel makes it (NewGamePanel.StartGame, its first logo), on the home screen.</summary>
    static Program NewCareer(string folder)
    {
        var program = new Program(folder);
        FileHandler.SetPrefsString("RecentPlaying", "slot_news.tfm");
        Store.Global = new Store(program.Config, "slot_news.tfm", false);
        GameData.CreateNewGame(new TeamInfo { NameKey = "Hosts", Symbol = 1 }, "Ann", 0, program.Config, program.Config.Hair);
        program.Load("InGameScene");
        return program;
    }

    /// <summary>B closes each news that needs no answer until the home screen has the keys.</summary>
    static void Home(Program program) =>
        Assert.True(Run(program, () => FocusStack.Top?.name == "Main" && Today.News.Count == 0 && program.KeysTaken, 3000, "B"));

    /// <summary>Y A on the home screen: the day runs and InGameScene comes back on the next day.</summary>
    static void NextDay(Program program)
    {
        var day = Today.Time.Day;
        Home(program);
        program.Press("Y");
        program.Press("A");
        Assert.True(Run(program, () => Today.Time.Day == day + 1 && SceneManager.GetActiveScene().name == "InGameScene" && program.KeysTaken, 3000));
    }

    [Fact]
    public void PracticeOfferTakenPutsTheChosenTeamInTheDayTwoMatch()
    {
        var program = NewCareer(folder);
        NextDay(program);
        // Day 2: the practice offer waits behind Y; Right selects the first team, A takes it, Menu confirms.
        var news = Today.NewsAll.OfType<PracticeNews>().Single();
        Home(program);
        foreach (var key in new[] { "Y", "Right", "A", "Menu" }) program.Press(key);
        Assert.True(Run(program, () => news.IsComplete && program.KeysTaken, 3000));
        var match = Store.Global.QuerySingle<MatchSchedule>(s => s.Date.Season == TodayData.FirstSeason && s.Date.Day == 2);
        Assert.Same(news.Teams[0], match.BlueTeam);
        // Its day: Y A goes to the match.
        Home(program);
        program.Press("Y");
        program.Press("A");
        Assert.True(Run(program, () => SceneManager.GetActiveScene().name == "MatchScene", 3000));
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>These keys, then frames until the condition holds.</summary>
    static void Keys(Program program, Func<bool> done, params string[] keys)
    {
        foreach (var key in keys) program.Press(key);
        Assert.True(Run(program, () => done() && program.KeysTaken, 6000));
    }

    [Fact]
    public void WeeklyStreamingSpecialAndTraitTrainingRunByKeys()
    {
        var program = new Program(folder);
        program.Options["Gold"] = "5000";
        program.Load("TestStarter");
        Assert.True(Run(program, () => SceneManager.GetActiveScene().name == "InGameScene", 300));
        var athletes = Store.Global.Get<TeamInfo>(0).Athletes;
        // Streaming (the first activity) for the first athlete: the first mission is chosen, the stream runs to its
        // result (B closes it only then, and B again the weekly panel).
        Home(program);
        Keys(program, () => FocusStack.Top?.name == "StreamingMissionSelect", "X", "A", "Right", "A");
        Keys(program, () => FocusStack.Top?.name == "StreamingProgress", "StreamingMissionSelect.StartStreaming");
        Home(program);
        Assert.Equal((1, 0), (Today.StreamingCount, Today.RemainActivity));
        // Special training (the second) for the second athlete: attack, the choice it opens on.
        NextDay(program);
        Assert.Equal(1, athletes[0].StreamingStreak);
        var gold = Today.Gold;
        var attack = athletes[1].GetRawStat().Attack.StatExp + athletes[1].Attack;
        Keys(program, () => FocusStack.Top?.name == "SpecialTrainingSelect", "X", "Right", "A", "Right", "Right", "A");
        Keys(program, () => FocusStack.Top?.name == "SpecialProgress", "SpecialTrainingSelect.StartTraining");
        Home(program);
        Assert.Equal(gold - program.Config.SpecialTraining.StatCost, Today.Gold);
        Assert.True(athletes[1].GetRawStat().Attack.StatExp + athletes[1].Attack > attack);
        // Trait training (the third) for the third athlete: all traits, the choice it opens on.
        NextDay(program);
        Assert.Equal(1, athletes[1].SpecialTrainingStreak);
        gold = Today.Gold;
        var traits = athletes[2].Properties;
        Keys(program, () => FocusStack.Top?.name == "MentalPropertySelect", "X", "Right", "Right", "A", "Right", "Right", "Right", "A");
        Keys(program, () => FocusStack.Top?.name == "MentalProgress", "MentalPropertySelect.MentalStart");
        Home(program);
        Assert.Equal(gold - program.Config.PropertyTraining.AllChangeCost, Today.Gold);
        Assert.NotSame(traits, athletes[2].Properties);
        Assert.Empty(EngineHost.Exceptions);
    }
}
