using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The home screen's news and weekly activities, run by keys in the start's InGameScene.</summary>
[Collection("Engine")]
public class NewsTests : ProgramTest
{
    static bool Run(Program program, Func<bool> done, int frames, params string[] keys) => StartTests.Run(program, done, frames, keys);

    static TodayData Today => Store.Global.Get<TodayData>(0);

    static T Shown<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>A first-season career made on the title's new-game panel, on the home screen.</summary>
    static Program NewCareer(string folder)
    {
        var program = new Program(folder);
        program.Load("TitleScene");
        Keys(program, () => SceneManager.GetActiveScene().name == "InGameScene", "Down", "A", "NewGamePanel.TeamName=Hosts", "NewGamePanel.CoachName=Ann", "Y");
        return program;
    }

    /// <summary>These keys, then frames until the condition holds.</summary>
    static void Keys(Program program, Func<bool> done, params string[] keys)
    {
        foreach (var key in keys) program.Press(key);
        Assert.True(Run(program, () => done() && program.KeysTaken, 6000));
    }

    /// <summary>B closes each news that needs no answer (and each window) until the home screen has the keys.</summary>
    static void Home(Program program) =>
        Assert.True(Run(program, () => FocusStack.Top?.name == "Main" && Today.News.Count == 0 && program.KeysTaken, 3000, "B"));

    /// <summary>Y A on the home screen: the day runs and InGameScene comes back on the next day (its news closed).</summary>
    static void NextDay(Program program)
    {
        var day = Today.Time.Day;
        Home(program);
        Keys(program, () => Today.Time.Day == day + 1 && SceneManager.GetActiveScene().name == "InGameScene", "Y", "A");
        Home(program);
    }

    /// <summary>The days up to this one, played as the home screen plays them (CareerTests.PlayDay, the player's matches
    /// simulated), the offers on their way answered by keys: the first team proposed, the first offer taken.</summary>
    static void Play(Program program, int day)
    {
        while (Today.Time.Day < day)
        {
            if (Today.NewsAll.Any(n => n.NeedConfirm))
            {
                program.Load("InGameScene");
                Home(program);
                foreach (var news in Today.NewsAll.Where(n => n.NeedConfirm).ToList())
                    Keys(program, () => !news.NeedConfirm, news is RosterNews ? new[] { "Y", "Menu" } : new[] { "Y", "Right", "A", "Menu" });
                Home(program);
            }
            CareerTests.PlayDay(Store.Global, GamePlayType.Simulation);
        }
    }

    /// <summary>The home screen from the save of today.</summary>
    static void FromSave(Program program)
    {
        Store.Global.SaveFile();
        Store.Global = null;
        program.Load("InGameScene");
    }

    /// <summary>A news that comes by chance on its day: the day's roll (a step of TodayData.ToNext) again until it
    /// comes, as more tries of that day from the save of the day before would.</summary>
    static T Roll<T>(string step) where T : News
    {
        var roll = typeof(TodayData).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic);
        for (var i = 0; i < 1000 && !Todays<T>().Any(); i++) roll.Invoke(Today, null);
        return Todays<T>().Single();
    }

    /// <summary>The news of this kind that came today (NewsAll holds the season's).</summary>
    static IEnumerable<T> Todays<T>() where T : News => Today.NewsAll.OfType<T>().Where(n => n.Date.Season == Today.Time.Season && n.Date.Day == Today.Time.Day);

    [Fact]
    public void WeeklyStreamingSpecialAndTraitTrainingRunByKeys()
    {
        var program = new Program(folder);
        program.Options["Gold"] = "5000";
        program.Load("TestStarter");
        Assert.True(Run(program, () => SceneManager.GetActiveScene().name == "InGameScene", 300));
        var athletes = Store.Global.Get<TeamInfo>(0).Athletes;
        // Streaming (the first activity) for the first athlete: the first mission is chosen, the stream runs to its
        // result (B closes it only then, and B again the weekly panel). With the panel closed its choices refuse a word.
        Home(program);
        Keys(program, () => true, "WeeklyPanel.OpenStreaming");
        Assert.Equal("Main", FocusStack.Top?.name);
        Keys(program, () => FocusStack.Top?.name == "StreamingMissionSelect", "X", "A", "Right", "A");
        Keys(program, () => FocusStack.Top?.name == "StreamingProgress", "StreamingMissionSelect.StartStreaming");
        Home(program);
        Assert.Equal((1, 0), (Today.StreamingCount, Today.RemainActivity));
        // A second one that day is refused: the message, closed with A.
        Keys(program, () => FocusStack.Top?.name == "Modal", "X", "A");
        Keys(program, () => FocusStack.Top?.name == "WeeklyPanel", "A");
        Home(program);
        Assert.Equal(1, Today.StreamingCount);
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

    [Fact]
    public void PracticeOfferTakenPutsTheChosenTeamInTheDayTwoMatch()
    {
        var program = NewCareer(folder);
        NextDay(program);
        // Day 2: the practice offer waits behind Y; Right selects the first team, A takes it, Menu confirms.
        var news = Today.NewsAll.OfType<PracticeNews>().Single();
        Home(program);
        Keys(program, () => news.IsComplete, "Y", "Right", "A", "Menu");
        var match = Store.Global.QuerySingle<MatchSchedule>(s => s.Date.Season == TodayData.FirstSeason && s.Date.Day == 2);
        Assert.Same(news.Teams[0], match.BlueTeam);
        // Its day: Y A goes to the match.
        Home(program);
        Keys(program, () => SceneManager.GetActiveScene().name == "MatchScene", "Y", "A");
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>The other teams' sets, simulated as the days run, pick from the champions the career's patch has released
    /// (a New Game+ career with random champions: a random few in the first patch), less the day's global ban (a match
    /// day's chance, rolled until it comes).</summary>
    [Fact]
    public void OtherTeamsSetsPickTheReleasedChampionsLessTheGlobalBan()
    {
        var program = NewCareer(folder);
        program.Load("TitleScene");
        Keys(program, () => SceneManager.GetActiveScene().name == "InGameScene", "Down", "Down", "A", "Down", "Down", "Down", "Down", "Down",
            "Down", "Down", "A", "Y", "NewGamePanel.TeamName=Plus", "NewGamePanel.CoachName=Bo", "Y");
        Assert.Equal(ChampionPatchType.Random, Store.Global.Get<GamePlusData>(0).Champion);
        var roll = typeof(TodayData).GetMethod("HandleEvent", BindingFlags.Instance | BindingFlags.NonPublic);
        while (Today.Time.Day < 12)
        {
            for (var i = 0; i < 1000 && Today.GlobalBan == null; i++) roll.Invoke(Today, null);
            var (day, ban, released) = (Today.Time.Day, Today.GlobalBan, program.Config.Game.GetChampionsByPatch(Today.Patch).Select(c => c.Name).ToList());
            Play(program, day + 1);
            var picks = Store.Global.Query<GameStat>(g => g.Day == day && g.BlueTeamID != 0 && g.RedTeamID != 0).SelectMany(g => g.BluePick.Concat(g.RedPick));
            Assert.All(picks, pick => Assert.True(released.Contains(pick) && pick != ban, $"day {day}: {pick}"));
        }
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void GiftIsShownWithItsMaterialsAdded()
    {
        var program = NewCareer(folder);
        // A league day: one chance in 40 of a gift (one of an earlier day may be in the season's news too).
        Play(program, 7);
        // What the day had before its gift (the day's own roll may have brought one already, which Roll takes).
        var materials = Today.Materials.Zip(Todays<GiftNews>().SingleOrDefault()?.Materials ?? new int[4], (had, got) => had - got).ToArray();
        var gift = Roll<GiftNews>("HandleGift");
        FromSave(program);
        Assert.Equal(materials.Zip(gift.Materials, (had, got) => had + got), Today.Materials);
        // A slot a material given, and the item if any; B closes it.
        Assert.True(Run(program, () => Shown<GiftView>(), 3000, "B"));
        Assert.Equal(gift.Materials.Count(m => m > 0) + (gift.ItemType == -1 ? 0 : 1), Shown<GiftView>().Container.childCount);
        Home(program);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void InterviewAfterFourWinsIsAnswered()
    {
        var program = NewCareer(folder);
        Play(program, 8);
        // Four wins in a row (the player's matches won as the home screen's auto play wins them); the day after, half
        // the time, a reporter asks.
        while (Today.NowSeasonStat.NowWinStreak < 4)
        {
            foreach (var m in Store.Global.Query<MatchSchedule>(s => !s.IsPlaying && (s.BlueTeam?.ID == 0 || s.RedTeam?.ID == 0)
                         && s.Date.Season == Today.Time.Season && s.Date.Day == Today.Time.Day))
                GameRunner.RunAutoSchedule(m, false, m.BlueTeam.ID == 0 ? GamePlayType.Win : GamePlayType.Lose);
            CareerTests.PlayDay(Store.Global, GamePlayType.Simulation);
        }
        Roll<InterviewNews>("HandleInterview");
        FromSave(program);
        var interview = Todays<InterviewNews>().Single();
        // Y opens it, Right A gives the first answer: the athletes' replies follow.
        Home(program);
        Keys(program, () => interview.IsComplete, "Y", "Right", "A");
        Assert.Equal(0, interview.AnswerIndex);
        Assert.True(Shown<InterviewResult>());
        Home(program);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PatchNewsShowsTheChangesThatTheNextMatchsBanPickShows()
    {
        // A TestStarter career (its tutorial played, so the match goes straight to ban/pick).
        var program = new Program(folder);
        program.Load("TestStarter");
        Assert.True(Run(program, () => SceneManager.GetActiveScene().name == "InGameScene", 300));
        // The patch of the league's mid-season break (day 16 in a ten-team league), after the days' news (B each):
        // each champion it names changes, and each change shown goes from one value to another.
        Play(program, 16);
        FromSave(program);
        var news = Today.NewsAll.OfType<PatchNews>().Single();
        Assert.NotEmpty(news.Patches);
        Assert.All(news.Patches, p => Assert.NotEqual(0, Math.Abs(p.Attack) + Math.Abs(p.Magic) + Math.Abs(p.Defence)
            + Math.Abs(p.MaxHp) + Math.Abs(p.AttackSpeed) + Math.Abs(p.SkillCool)));
        Assert.True(Run(program, () => Shown<Ver2.PatchContents>(), 3000, "B"));
        var slots = Shown<Ver2.PatchContents>().GetComponentsInChildren<Ver2.PatchAdjustSlot>();
        Assert.NotEmpty(slots);
        Assert.All(slots, s => Assert.NotEqual(s.Pre.text, s.After.text));
        var shown = slots.ToDictionary(s => s.Name.Key, s => (stat: s.StatName.Key, after: s.After.text));
        // The next match day, from its save: on ban/pick Right walks the champions, and each one the news changed
        // shows there the value the news gave it.
        Home(program);
        bool Match(int day) => Store.Global.Query<MatchSchedule>(m => (m.BlueTeam?.ID == 0 || m.RedTeam?.ID == 0)
            && m.Date.Season == Today.Time.Season && m.Date.Day == day).Any();
        Play(program, Enumerable.Range(17, 30).First(Match));
        Store.Global.SaveFile();
        Store.Global = null;
        program.Load("MatchScene");
        var handler = (MatchHandler)program.RootComponent;
        Assert.True(Run(program, () => handler.Phase == MatchPhase.WaitBanPick, 3000, "Y"));
        Assert.True(Run(program, () => handler.Phase == MatchPhase.BanPick, 3000));
        var view = Shown<BanPickView>();
        var seen = new List<string>();
        var active = view.View.Data.Where(d => d.activeSelf).ToList();
        foreach (var slot in active)
        {
            // The player's turn selects the first champion; Right then selects the next.
            Assert.True(Run(program, () => view.View.Selected == slot && program.KeysTaken, 3000, slot == active[0] ? new string[0] : new[] { "Right" }));
            program.Frame();
            if (!shown.TryGetValue(view.Info.Name.Key, out var change)) continue;
            var info = view.Info;
            if (change.stat == "champion.desc.skill_cool") Assert.Contains($">{change.after}s<", info.SkillCooltime.text);
            else Assert.Equal(change.after, change.stat switch
            {
                "champion_info.detail.attack" => info.Attack.text,
                "champion_info.detail.hp" => info.Hp.text,
                "champion_info.detail.defence" => info.Defence.text,
                _ => info.AttackSpeed.text,
            });
            seen.Add(info.Name.Key);
        }
        Assert.Equal(shown.Keys.OrderBy(n => n), seen.OrderBy(n => n));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MetaReportEventMatchRequestAndContractsOnTheirDays()
    {
        var program = NewCareer(folder);
        // The meta report of the league's first half (day 11), after the days' news (B each): read, B closes it.
        Play(program, 11);
        FromSave(program);
        Assert.True(Run(program, () => Shown<MetaReportView>(), 3000, "B"));
        Assert.Equal("No. 1", Shown<MetaReportView>().Meta[0].Header.text);
        Assert.NotEmpty(Shown<MetaReportView>().Pick[0].Value.text);
        Home(program);
        // The event-match request of the Worlds' week (day 35) for a team not at the Worlds: Y opens it, Right A takes
        // the first match: five event matches follow.
        Play(program, 35);
        FromSave(program);
        Home(program);
        var request = Today.NewsAll.OfType<EventMatchRequestNews>().Single();
        Keys(program, () => request.IsComplete, "Y", "Right", "A");
        Assert.Equal(0, request.Selected);
        Assert.Equal(5, Store.Global.Count<MatchSchedule>(m => m.EventMatch == request.Matches[0]));
        // The contracts of the season's last day (48): all renewed, the first athlete let go, Menu confirms.
        Play(program, 48);
        FromSave(program);
        Home(program);
        var team = Store.Global.Get<TeamInfo>(0);
        var (first, second, next, gold) = (team.Athletes[0], team.Athletes[1], team.Athletes[1].NextSalary, Today.Gold);
        var cost = team.Athletes.Skip(1).Sum(a => a.NextSalary);
        Keys(program, () => true, "Y", "Ver2.ContractNewsContents.AllOk", "Ver2.ContractSlot.CancelClick");
        Assert.Equal((gold - cost).ToString(), Shown<Ver2.ContractNewsContents>().After.text);
        Keys(program, () => Today.NewsAll.OfType<ContractNews>().Single().IsComplete, "Menu");
        Assert.DoesNotContain(first, team.Athletes);
        Assert.Equal(next, second.Salary);
        Assert.Equal(gold - cost, Today.Gold);
        Assert.Empty(EngineHost.Exceptions);
    }
}
