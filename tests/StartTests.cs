using System;
using System.IO;
using System.Linq;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The start boots TitleScene as the engine would, and the demo match behind the title plays to its end.</summary>
[Collection("Engine")]
public class StartTests : ProgramTest
{
    [Fact]
    public void TitleSceneBootsAndPlaysADemoGameToItsEnd()
    {
        var program = new Program(folder);
        program.Load("TitleScene");
        Assert.NotNull(Store.Global);
        Assert.Equal("en", FileHandler.GetPrefsString("Language", ""));
        for (var frame = 0; frame < 20000 && program.GamesShown == 0; frame++) program.Frame();
        Assert.Equal(1, program.GamesShown);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>Frames until the condition holds, pressing the keys over again whenever they have been taken.</summary>
    internal static bool Run(Program program, Func<bool> done, int frames, params string[] keys)
    {
        for (var frame = 0; frame < frames; frame++)
        {
            if (done()) return true;
            if (keys.Length > 0 && program.KeysTaken) foreach (var k in keys) program.Press(k);
            program.Frame();
        }
        return done();
    }

    [Fact]
    public void TestStarterMakesACareerAndYThenAAdvanceTheDay()
    {
        var program = new Program(folder);
        program.Options["Level"] = "Amateur";
        program.Load("TestStarter");
        // The career's first news comes up on the home screen; B closes it.
        Assert.True(Run(program, () => SceneManager.GetActiveScene().name == "InGameScene" && FocusStack.Top?.name == "NewsPanel", 300));
        var today = Store.Global.Get<TodayData>(0);
        Assert.Equal(1, today.Time.Day);
        Assert.True(Run(program, () => FocusStack.Top.name == "Main", 600, "B"));
        var loads = 0;
        EngineHost.SceneLoadRequested += _ => loads++;
        program.Press("Y");
        program.Press("A");
        Assert.True(Run(program, () => loads == 1 && program.KeysTaken, 2000));
        Assert.Equal(2, today.Time.Day);
        Assert.Equal("InGameScene", SceneManager.GetActiveScene().name);
        Assert.True(File.Exists(Path.Combine(folder, "recent.tfm")));
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>A new career (TestStarter) brought to its first match day, and that day's MatchScene.</summary>
    internal static MatchHandler MatchDay(Program program)
    {
        program.Load("TestStarter");
        Assert.True(Run(program, () => SceneManager.GetActiveScene().name == "InGameScene", 300));
        // The days before the first match of the season (no matches on them), then the scene of the match day.
        var today = Store.Global.Get<TodayData>(0);
        bool MatchToday() => Store.Global.QuerySingle<MatchSchedule>(m => (m.BlueTeam?.ID == 0 || m.RedTeam?.ID == 0)
            && m.Date.Season == today.Time.Season && m.Date.Day == today.Time.Day) != null;
        for (var day = 0; day < 48 && !MatchToday(); day++) TodayData.ToNext();
        Store.Global.SaveFile();
        program.Load("MatchScene");
        return (MatchHandler)program.RootComponent;
    }

    [Fact]
    public void MatchScenePlaysTheFirstSetFromBanPickToItsResult()
    {
        var program = new Program(folder);
        var handler = MatchDay(program);
        // Y on the line-up and the swap screens, Right A for the player's bans and picks; the AI drafts the other side.
        Assert.True(Run(program, () => handler.Phase == MatchPhase.EndMatch, 20000, ".", ".", "Right", "A", "Y"));
        Assert.True(handler.BlueScore + handler.RedScore > 0);
        Assert.Empty(EngineHost.Exceptions);
    }
}
