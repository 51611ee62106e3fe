using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The match screen as the start lays it out, from a career's match day, played by keys and the layout's buttons.</summary>
[Collection("Engine")]
public class MatchTests : ProgramTest
{
    readonly Program program;
    readonly MatchHandler handler;

    public MatchTests()
    {
        program = new Program(folder);
        handler = StartTests.MatchDay(program);
    }

    /// <summary>Frames until done, typing the keys one after another (so at most one is left when it is).</summary>
    bool Play(Func<bool> done, int frames, params string[] keys)
    {
        for (int frame = 0, next = 0; frame < frames; frame++)
        {
            if (done()) return true;
            if (keys.Length > 0 && program.KeysTaken) program.Press(keys[next++ % keys.Length]);
            program.Frame();
        }
        return done();
    }

    /// <summary>A set from its line-up to its swap screen: Y, then Right A for the player's bans and picks.</summary>
    void ToSwap()
    {
        Assert.True(Play(() => handler.Phase == MatchPhase.WaitBanPick, 6000, ".", "Y"));
        Assert.True(Play(() => handler.Phase == MatchPhase.Ready, 20000, "Right", "A"));
    }

    /// <summary>Surrender: the pointer held on the gauge, which shows ten seconds into the set.</summary>
    void Surrender()
    {
        Assert.True(Play(() => handler.SurrenderUI.activeSelf, 3000));
        program.Press("SurrenderUI.Run");
        Assert.True(Play(() => handler.Phase == MatchPhase.EndMatch, 600));
        Assert.Equal("match.result.lose", handler.ResultPanel.Result.Key);
    }

    static readonly FieldInfo walkedIn = typeof(LockerRoom).GetField("EndRoutine", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>A locker room with its feedback chosen: once a key has cut the walk-in short, the engine's random
    /// numbers are seeded so that the feedback's draws (an athlete of the line-up, the roll of 0..99 that picks the
    /// feedback, the rolls after it) come out as given. The keys go on until the next set's line-up.</summary>
    void LockerRoom(Func<System.Random, bool> draws)
    {
        Assert.True(Play(() => (bool)walkedIn.GetValue(handler.LockerRoom), 3000, ".", "Y"));
        UnityEngine.Random.InitState(Enumerable.Range(0, 100000).First(seed =>
        {
            var random = new System.Random(seed);
            random.Next(0, handler.GetSchedule().PlayerCount);
            return draws(random);
        }));
        // Each bubble waits for a key, the coach's answers take A.
        Assert.True(Play(() => handler.Phase == MatchPhase.Select, 3000, ".", "A"));
    }

    [Fact]
    public void ABestOfThreeGoesFromTheStrategyThroughSurrendersAndTheLockerRoomsToTheLeagueBoard()
    {
        var mine = Store.Global.Get<TeamInfo>(0);
        ToSwap();
        var match = handler.GetSchedule();
        var game = (Game)typeof(MatchHandler).GetField("Game", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(handler);
        // The ban/pick panel is hidden now: its champions refuse a click, which neither selects nor takes one.
        var drafted = game.BlueBan.Count + game.RedBan.Count + game.FindChampions(c => true).Count;
        program.Press("BanPickSlot.OnSelect");
        Play(() => false, 90);
        Assert.True(program.KeysTaken);
        Assert.Null(InputHandler.Focused?.GetComponent<BanPickSlot>());
        Assert.Equal(drafted, game.BlueBan.Count + game.RedBan.Count + game.FindChampions(c => true).Count);
        // View opens the strategy on the swap screen: the second timing, then Y closes it and Y starts the set.
        program.Press("View");
        program.Press("Right");
        program.Press("A");
        program.Press("Y");
        Assert.True(Play(() => program.KeysTaken && !handler.StrategyPanel.gameObject.activeSelf, 600));
        Assert.Equal(StrategyUltTiming.Early, mine.Strategy.Timing);
        Assert.True(Play(() => handler.Phase == MatchPhase.InMatch, 600, "Y"));
        Assert.Equal(StrategyUltTiming.Early, (handler.BlueTeam == mine ? game.BlueStrategy : game.RedStrategy).Timing);
        Surrender();
        var banners = (handler.ResultPanel.Blue.anchoredPosition, handler.ResultPanel.Red.anchoredPosition);

        // The locker room: its pick feedback (a roll of 0..5) waits for a key, then an athlete asks for a champion of his.
        Assert.True(Play(() => handler.Phase == MatchPhase.LockerRoom, 600, "Y"));
        LockerRoom(r => r.Next(0, 100) <= 5);
        var lineup = mine.Athletes.Take(match.PlayerCount).ToList();
        var pick = Assert.IsType<GamePickBonusEvent>(Assert.Single(handler.Events));
        Assert.Contains(pick.Target, lineup);
        Assert.Contains(pick.Champ, pick.Target.GetRawExps().Select(e => e.Name));

        // The other feedbacks of the same break, as CloseMatch starts a locker room: a ban of one of the rivals'
        // champions (6..10), a stat the coach asks for that comes through (11..15, then 0..70), a talk on the
        // athlete's condition (21..99), which counts as an interview.
        var stat = Store.Global.Query<GameStat>(g => g.ScheduleID == match.ID).Single();
        void Again(Func<System.Random, bool> draws)
        {
            handler.Events.Clear();
            handler.Phase = MatchPhase.LockerRoom;
            handler.LockerRoom.Init(match, stat, 1, false);
            LockerRoom(draws);
        }
        Again(r => r.Next(0, 100) is >= 6 and <= 10);
        Assert.Contains(Assert.IsType<GameBanEvent>(Assert.Single(handler.Events)).Champ, stat.BlueTeamID == 0 ? stat.RedPick : stat.BluePick);
        Again(r => r.Next(0, 100) is >= 11 and <= 15 && r.Next(0, 100) <= 70);
        var bonus = Assert.IsType<GameStatBonusEvent>(Assert.Single(handler.Events));
        Assert.Equal(5, bonus.Attack + bonus.Defence);
        var talks = Store.Global.Get<EventData>(0).GetInt("Achievement/LockerRoomUpCount") + Store.Global.Get<EventData>(0).GetInt("Achievement/LockerRoomDownCount");
        Again(r => r.Next(0, 100) >= 21);
        Assert.Empty(handler.Events);
        Assert.Equal(talks + 1, Store.Global.Get<EventData>(0).GetInt("Achievement/LockerRoomUpCount") + Store.Global.Get<EventData>(0).GetInt("Achievement/LockerRoomDownCount"));

        // The second set given away too ends the match; its board shows the day's results and standings, A goes home.
        ToSwap();
        Assert.True(Play(() => handler.Phase == MatchPhase.InMatch, 600, "Y"));
        Surrender();
        // The result panel slid its team banners out after the first set; they are back for the second.
        Assert.Equal(banners, (handler.ResultPanel.Blue.anchoredPosition, handler.ResultPanel.Red.anchoredPosition));
        Assert.True(Play(() => handler.FinalResult.League.RankView.childCount > 0, 600, "Y"));
        Play(() => false, 400);
        Assert.Equal(mine.Participating.Teams.Count, handler.FinalResult.League.RankView.childCount);
        Assert.NotEqual(mine, match.Winner);
        program.Press("A");
        Assert.True(Play(() => SceneManager.GetActiveScene().name == "InGameScene", 600));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PauseGoesBackToTheTitle()
    {
        // Closed again, the pause leaves its hidden quit button selected, which a later A does not press.
        foreach (var key in new[] { "Menu", "Menu", "A" }) program.Press(key);
        Assert.False(Play(() => SceneManager.GetActiveScene().name == "TitleScene", 300));
        program.Press("Menu");
        program.Press("A");
        Assert.True(Play(() => SceneManager.GetActiveScene().name == "TitleScene", 600));
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(EngineHost.Exceptions);
    }
}
