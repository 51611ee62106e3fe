using System;
using System.IO;
using System.Linq;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The home screen's jobs as a player runs them: a TestStarter career in the start's InGameScene, each window
/// opened by its menu button, then keys and the window's own buttons.
/// </summary>
[Collection("Engine")]
public class HomeTests : ProgramTest
{
    Program program;

    static TodayData Today => Store.Global.Get<TodayData>(0);
    static TeamInfo Team => Store.Global.Get<TeamInfo>(0);
    static string Top => FocusStack.Top?.name;
    static string Message => FocusStack.Top.GetComponent<Modal>()?.Text.Key;

    /// <summary>A new Amateur career (TestStarter) on its home screen, its first news closed.</summary>
    void Career(int gold)
    {
        program = new Program(folder);
        program.Options["Level"] = "Amateur";
        program.Options["Gold"] = gold.ToString();
        program.Load("TestStarter");
        Until(() => SceneManager.GetActiveScene().name == "InGameScene" && Top == "NewsPanel");
        Play("B");
    }

    /// <summary>Frames until the condition holds.</summary>
    void Until(Func<bool> done, int frames = 3000)
    {
        for (var frame = 0; frame < frames && !done(); frame++) program.Frame();
        Assert.True(done());
    }

    /// <summary>Types the keys (and buttons' words) as a player does, and lets the last one act.</summary>
    void Play(params string[] keys)
    {
        foreach (var key in keys) program.Press(key);
        Until(() => program.KeysTaken);
        for (var frame = 0; frame < 40; frame++) program.Frame();
    }

    /// <summary>B closes the day's news until the home screen has the keys (a window over the menu refuses its words).</summary>
    void Home()
    {
        for (var news = 0; news < 9 && (Top != "Main" || Today.News.Count > 0); news++) Play("B");
    }

    /// <summary>B Y B Y A: the day's news closed, the next-day popup (once closed), its button; the home screen of the next day.</summary>
    void NextDay()
    {
        var day = Today.Time.Day;
        Play("B", "Y", "B", "Y", "A");
        Until(() => Today.Time.Day == day + 1 && Top == "Main");
    }

    [Fact]
    public void RecruitingSignsTwoScoutedAthletesAndAFullRosterRefusesAThird()
    {
        Career(5000);
        // The third upgrade of the first tab opens a second recruit slot; a scout goes out from each slot.
        Play("UpgradePopup.Open", "Right", "Right", "A", "A", "B");
        Assert.Equal(2, Today.Facility.RecruitLimit);
        Play("RecruitPopup.Open", "A", "A", "Right", "A", "A");
        Assert.All(Today.Recruits.Take(2), r => Assert.Equal(RecruitInfo.State.Progress, r.NowState));
        // A slot shows the athlete card only with the recruit found (of four, two locked).
        bool[] Cards() => FocusStack.Top.GetComponentsInChildren<Ver2.RecruitSlot>().Select(s => s.GetComponent<Ver2.AthleteBrief>().Name.gameObject.activeInHierarchy).ToArray();
        Assert.Equal(new[] { false, false, false, false }, Cards());
        // Back on day 4: both sign, which fills the roster; a third scout goes out.
        Play("B");
        for (var day = 0; day < 3; day++) NextDay();
        var athletes = Team.Athletes.Count;
        Play("B", "RecruitPopup.Open");
        Assert.Equal(new[] { true, true, false, false }, Cards());
        Play("A", "A", "Right", "A", "A", "B");
        Assert.Equal(athletes + 2, Team.Athletes.Count);
        Assert.Equal(Today.Facility.AthleteLimit, Team.Athletes.Count);
        Play("RecruitPopup.Open", "A", "A");
        Assert.Equal(new[] { false, false, false, false }, Cards());
        Play("B");
        // It is back on day 7 (a save of that day): the full roster refuses it, and it stays.
        for (var day = 0; day < 3; day++) TodayData.ToNext();
        program.Load("InGameScene");
        Home();
        Play("RecruitPopup.Open", "A");
        Assert.Equal("recruit.limit_num", Message);
        Assert.Equal(RecruitInfo.State.Result, Today.Recruits[0].NowState);
        Assert.Equal(Today.Facility.AthleteLimit, Team.Athletes.Count);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TwoUpgradesAreBoughtAfterOneIsRefusedForItsPrerequisite()
    {
        Career(5000);
        // The sixth upgrade of the first tab (making speed) needs the fifth (item making): refused.
        Play("UpgradePopup.Open", "Right", "Right", "Right", "Right", "Right", "A");
        Assert.Equal("upgrade.no_pre", Message);
        // The fifth, then the sixth, each confirmed.
        Play("A", "Left", "A", "A", "Right", "A", "A", "B");
        Assert.True(Store.Global.Config.Upgrades[7].IsDone(0) && Store.Global.Config.Upgrades[8].IsDone(0));
        Assert.Equal(5000 - Store.Global.Config.Upgrades[7].Cost - Store.Global.Config.Upgrades[8].Cost, Today.Gold);
        Assert.Equal(MakingState.Wait, Today.Makings[0].State);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TrainingPointsTrainTheAttackOfOneAthleteAndTeachTheOtherAChampionOfTheCategory()
    {
        Career(5000);
        // The coaching staff (the second house's sixth upgrade) lets "New" take a category.
        Play("UpgradePopup.Open", "RB", "UpgradePopup.GamingHouseUpgrade", "A", "Right", "Right", "Right", "Right", "Right", "Right", "A", "A", "B");
        Assert.True(Today.Facility.CanUseCategoryNew);
        // The team menu's second button: the first athlete's plan, its attack's plus selected; the day's three points
        // on it, and a fourth plus changes nothing.
        Play("Right", "A", "Down", "A");
        Assert.Equal("TrainingPopup", Top);
        var (first, second) = (Team.Athletes[0], Team.Athletes[1]);
        // Each champion's row shows its value and its name once.
        var rows = FocusStack.Top.GetComponent<Ver2.AthleteBrief>().ExpSlots;
        Assert.NotEmpty(rows);
        Assert.Equal(first.GetExps().Select(e => $"{e.Value.Champ}"), rows.Select(r => r.GetComponent<Ver2.MemberChampSlot>().Exp.text));
        Assert.All(rows, r => Assert.Single(r.GetComponentsInChildren<I18nLabel>()));
        Play("A", "A", "A", "A");
        Assert.Equal(new[] { ("Attack", 3) }, first.Training.Select(t => (t.Key, t.Value)));
        // The second athlete (RB): "New" (the third row's plus) three times, and its category's next one.
        Play("RB", "Right", "Right", "Right", "Right", "A", "A", "A", "Right", "Right", "Right", "A", "B");
        Assert.Equal(new[] { ("New", 3) }, second.Training.Select(t => (t.Key, t.Value)));
        var category = second.NewChampCategory;
        Assert.NotEqual(ChampionCategory.Total, category);
        // Saved with each day and kept. "New" has had four points on the third day: the new-champion report shows a
        // champion of the category learned; the month's training report on the fifth shows the first one's attack up.
        for (var day = 2; day <= 5; day++)
        {
            Play("B", "Y", "A");
            Until(() => Today.Time.Day == day && Top != "Progress");
            Play();
            var saved = new Store(Store.Global.Config, "recent.tfm", true);
            Assert.Equal(3, saved.Get<Athlete>(first.ID).TrainingPoint("Attack"));
            Assert.Equal(3, saved.Get<Athlete>(second.ID).Training.Values.Sum());
            var report = day == 3 ? "news.champion_training_report.title" : day == 5 ? "news.training_report.title" : null;
            for (var news = 0; news < 5 && Top == "NewsPanel" && FocusStack.Top.GetComponent<Ver2.NewsPanel>().Title.Key != report; news++) Play("B");
            if (report != null) Assert.Equal(report, FocusStack.Top.GetComponent<Ver2.NewsPanel>().Title.Key);
            if (day == 3)
            {
                var learned = Today.NewsAll.OfType<NewChampionReportNews>().Single().Athletes.Single(a => a.id == second.ID).pick;
                Assert.Equal(category, Store.Global.Config.Game.GetChampionByName(learned).Category);
                Assert.Contains(FocusStack.Top.GetComponentsInChildren<Ver2.MemberChampSlot>(), s => s.Champ == learned);
            }
        }
        var shown = FocusStack.Top.GetComponentsInChildren<TrainingReportAthlete>().Single(a => a.GetInfo() == first).AttackDelta.text;
        Assert.True(int.Parse(shown) > 0, shown);
        // The plan's window shows the second athlete's new champion: the badge's mark goes.
        Assert.NotNull(second.NewChamp);
        Home();
        Play("TrainingPopup.Open", "RB");
        Assert.Null(second.NewChamp);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AnItemIsMadeAndEquippedWhileAnUnownedOneIsNot()
    {
        Career(5000);
        Play("UpgradePopup.Open", "Right", "Right", "Right", "Right", "A", "A", "B");
        // A making slot without materials is refused; three of the first material (bought) start it.
        Play("EquipList.Open", "EquipMakingSlot.Click", "EquipMakingPopup.Apply");
        Assert.Equal("equip.making.warn_material", Message);
        Play("A", "A", "A", "A", "EquipMakingPopup.Apply", "A");
        Assert.Equal(MakingState.Making, Today.Makings[0].State);
        // The next slot is locked: the selection goes back to a shown control of the list, not to its button.
        Assert.True(InputHandler.Focused.activeInHierarchy);
        // Each slot shows its state's parts only: the one making its counts and gauge but no button or label, the locked ones none.
        foreach (var slot in FocusStack.Top.GetComponentsInChildren<Ver2.EquipMakingSlot>())
            Assert.Equal((slot.Idx == 0, slot.Idx == 0, false), (slot.UsedCount[0].gameObject.activeInHierarchy, slot.Gauge.gameObject.activeInHierarchy, slot.TryLabel.gameObject.activeInHierarchy));
        Play("B");
        // Done the next day: the slot's button shows the item made, which joins the team's items.
        NextDay();
        Play("B", "EquipList.Open", "EquipMakingSlot.Click", "A");
        var (type, id) = Today.ItemGet.Single();
        Assert.Contains(id, Today.Items[type]);
        Assert.Equal("EquipList", Top);
        // Its type's equipment slot lists the items owned first (the default one, the new one), then the others:
        // an unowned one is not equipped, the new one is.
        Play("B", "EquipList.Open");
        Play(Enumerable.Repeat("Right", type).Append("A").ToArray());
        Assert.Equal("ChangeEquipPopup", Top);
        Play("Right", "Right", "A");
        Assert.Equal(0, Today.Equip[type]);
        Play("Left", "A");
        Assert.Equal(id, Today.Equip[type]);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AScrimIsPickedPlayedToItsResultAndSaved()
    {
        Career(0);
        var remain = Today.RemainSimulation;
        // The list's first button starts one: four champions a side, picked in turn (A, then Right A).
        Play("ScrimListUI.Open", "A", "A");
        Play(Enumerable.Repeat(new[] { "Right", "A" }, 7).SelectMany(k => k).ToArray());
        Assert.Equal("ScrimResultUI", Top);
        // The set is played out on the result window; its close button comes once it has ended.
        Until(() => Store.Global.Query<ScrimStat>(s => s.TeamID == 0).Count == 1, 20000);
        Play("A");
        Assert.Equal("ScrimListUI", Top);
        var scrim = new Store(Store.Global.Config, "recent.tfm", true).Query<ScrimStat>(s => s.TeamID == 0).Single();
        Assert.Equal(4, scrim.BlueStat.Count);
        Assert.Equal(scrim.BlueStat.Sum(a => a.Kill) + scrim.RedStat.Sum(a => a.Kill), scrim.BlueScore + scrim.RedScore);
        Assert.Equal(remain - 1, Today.RemainSimulation);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void StandingsAndHistoryShowTheLeagueAfterAMatchDay()
    {
        Career(0);
        // A save after the first match day (day 7): the player's match simulated, the others played by strength.
        while (Today.Time.Day <= 7)
        {
            foreach (var m in Store.Global.Query<MatchSchedule>(s => !s.IsPlaying && s.BlueTeam != null && s.RedTeam != null
                         && s.Date.Season == Today.Time.Season && s.Date.Day == Today.Time.Day))
                GameRunner.RunAutoSchedule(m, m.BlueTeam.ID == 0 || m.RedTeam.ID == 0, m.BlueTeam.ID == 0 || m.RedTeam.ID == 0 ? GamePlayType.Simulation : GamePlayType.Stat);
            TodayData.ToNext();
        }
        program.Load("InGameScene");
        Until(() => Top == "NewsPanel");
        for (var news = 0; news < 20 && Top != "Main"; news++) Play("B"); // the day's news, however many
        // The standings: the league menu's first button, the league's table (kills counted), its leaders.
        Play("Right", "Right", "A", "A");
        Assert.Equal("RankList", Top);
        var rows = FocusStack.Top.GetComponentsInChildren<Ver2.LeagueRankSlot>();
        Assert.Equal(((League)Team.Participating).Teams.Count, rows.Length);
        Assert.Contains(rows, r => r.Name.text == Team.Name);
        Assert.True(rows.Sum(r => int.Parse(r.Kill.text)) > 0);
        var standings = FocusStack.Top.GetComponent<Ver2.RankList>();
        Assert.Equal(5, standings.KillContainer.childCount);
        // One tab at a time: RB hides the table and shows the leaders.
        Assert.False(standings.KillContainer.gameObject.activeInHierarchy);
        Play("RB");
        Assert.True(standings.KillContainer.gameObject.activeInHierarchy);
        Assert.False(standings.Container.gameObject.activeInHierarchy);
        // The history: this season's league, in progress, without its leaders.
        Play("B", "HistoryUI.Open");
        Assert.Equal("HistoryUI", Top);
        var season = FocusStack.Top.GetComponentsInChildren<Ver2.HistoryPerfSlot>(true).Single();
        Assert.Equal("history.progress", season.State.Key);
        Assert.False(season.BestKillValue.gameObject.activeInHierarchy);
        // Its data tab (RB): the sets played and the champions picked in them.
        Play("RB");
        var picks = Store.Global.Query<GameStat>(g => g.BlueTeamID == 0 || g.RedTeamID == 0).Sum(g => g.BlueTeamID == 0 ? g.BluePick.Count : g.RedPick.Count);
        Assert.True(picks > 0);
        Assert.Equal(picks, FocusStack.Top.GetComponentsInChildren<Ver2.HistoryStatSlot>().Sum(s => int.Parse(s.Pick.text)));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheLabelsShowTheDateRecordTotalsAndPlayTimeInEnglishAndKorean()
    {
        Career(0);
        // The layout gives each label its key; the code its values.
        var header = UnityEngine.Object.FindObjectOfType<Ver2.MainHeader>();
        Assert.Equal("Jan 2022, week 1", header.Date.text);
        Assert.Equal("Season 2022 Amateur League", header.Competition.text);
        Play("Right", "Right", "A", "A");
        Assert.Contains(FocusStack.Top.GetComponentsInChildren<Ver2.LeagueRankSlot>(), r => r.Name.text == Team.Name && r.Record.text == "0W 0L (+0)");
        Play("B", "HistoryUI.Open");
        Assert.Equal("0 matches 0W 0L (0.00%)", FocusStack.Top.GetComponent<Ver2.HistoryUI>().Total.text);
        Play("B", "SaveUI.Open");
        Assert.Equal("Played 0h 0m", FocusStack.Top.GetComponentInChildren<Ver2.SaveSlot>().Playing.text);
        // Korean, the settings' next language: the title's load window, then the career's header.
        program.Load("TitleScene");
        Play("Menu", "LanguageButton.Right", "B", "LoadUI.Open");
        Assert.Equal("플레이 0시간 0분", FocusStack.Top.GetComponentInChildren<Ver2.LoadSlot>().Playing.text);
        Play("A");
        Until(() => SceneManager.GetActiveScene().name == "InGameScene" && Top == "NewsPanel");
        header = UnityEngine.Object.FindObjectOfType<Ver2.MainHeader>();
        Assert.Equal("2022년 1월 1주차", header.Date.text);
        Assert.Equal("2022 시즌 아마추어 리그", header.Competition.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AMailIsReadAgainFromTheMailBox()
    {
        Career(0);
        // The fourth menu's first button opens the mail box; its first row is the newest news.
        Play("Right", "Right", "Right", "Right", "A", "A");
        Assert.Equal("MailBox", Top);
        Play("A");
        Assert.Equal("NewsPanel", Top);
        Assert.Equal(Today.NewsAll.Last().TitleKey, FocusStack.Top.GetComponent<Ver2.NewsPanel>().Title.Key);
        Play("B");
        Assert.Equal("MailBox", Top);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheCareerSavedToANewSlotLoadsBackFromTheTitle()
    {
        Career(0);
        var before = Directory.GetFiles(folder, "slot_*.tfm");
        Play("SaveUI.Open", "Y");
        Assert.Equal("save.modal.new", Message);
        Play("A", "B");
        var slot = Path.GetFileName(Directory.GetFiles(folder, "slot_*.tfm").Except(before).Single());
        Assert.Equal(Team.Name, Store.ReadPreview(slot).Name);
        // The career goes on a day (saved to its own slot); the next start's title loads the saved one, its newest save
        // (its third button, after New Game and New Game+).
        NextDay();
        program.Load("TitleScene");
        Play("Down", "Down", "Down", "A", "A");
        Until(() => SceneManager.GetActiveScene().name == "InGameScene");
        Assert.Equal(slot, FileHandler.GetPrefsString("RecentPlaying"));
        Assert.Equal(1, Today.Time.Day);
        Assert.Empty(EngineHost.Exceptions);
    }
}
