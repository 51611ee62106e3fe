/*
 * Drives a career's management systems through the same calls the game's handlers and news views
 * make, then checks gold, states, counters and news in the save. The constructor builds a new game
 * in a fresh global Store and caches the day record and the player's team, which every fact reads
 * and changes. RunTo moves the calendar forward and auto-plays due matches first, so checks made
 * after it see the results of those days. NewsView and AthleteRow put together just enough UI
 * objects for a view's Init to run without scene assets, and SlotOf finds the row that shows a
 * given athlete. The xUnit collection "Engine" keeps these facts from running in parallel with
 * others in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syvovan.UI;
using TFM;
using UnityEngine;
using UnityEngine.UI;
using Ver2;
using Xunit;

/// <summary>
/// The management jobs of a career: training points, weekly activities, recruits and roster,
/// sponsors, facility upgrades and items, each from where the game starts it.
/// </summary>
[Collection("Engine")]
public class ManagementTests : EngineTest
{
    /// <summary>
    /// Cached in the constructor from ID 0 entries; the facts treat index 0 as the player's team
    /// everywhere (PlayerIndex, MyTeam, IsDone(0)).
    /// </summary>
    readonly Store store;
    readonly TodayData today;
    readonly TeamInfo team;

    public ManagementTests()
    {
        // xUnit builds a new instance for each fact, so each fact replaces Store.Global with a new
        // save and starts from a new career. Global has to be set before CreateNewGame, because
        // the cached fields below are read back from Store.Global.
        Store.Global = new Store(config, "slot_mgmt.tfm", false);
        GameData.CreateNewGame(new TeamInfo { NameKey = "Mine", Symbol = 3 }, "Coach", 1, config, config.Hair);
        store = Store.Global;
        today = store.Get<TodayData>(0);
        team = store.Get<TeamInfo>(0);
    }

    /// <summary>Advances to the given day; the player's matches are played by strength.</summary>
    void RunTo(int day)
    {
        // Loops until Time.Day reaches the target, so a target at or before today does nothing.
        // ToNext must move Day forward or the loop never ends.
        while (today.Time.Day < day)
        {
            // Picks matches that are not already playing, have both teams and fall in the current
            // season on or before today, so overdue matches are played too, using stat-based play.
            foreach (var m in store.Query<MatchSchedule>(s => !s.IsPlaying && s.BlueTeam != null && s.RedTeam != null
                         && s.Date.Season == today.Time.Season && s.Date.Day <= today.Time.Day))
                GameRunner.RunAutoSchedule(m, false, GamePlayType.Stat);
            TodayData.ToNext();
        }
    }

    /// <summary>A news view inside the news panel's layout, as NewsPanel opens it.</summary>
    static T NewsView<T>(Action<T> set) where T : NewsContents
    {
        // The layout object carries a UIElement, and the view is created under it.
        var layout = Make<UILayout>(l => l.gameObject.AddComponent<UIElement>());
        return Make(set, layout.transform);
    }

    /// <summary>A row prefab holding an athlete card (AthleteBrief with only its figure).</summary>
    GameObject AthleteRow<T>(Action<T> set) where T : Component
    {
        // One MemberLook with an 8x8 sprite and the config's hair is shared by every row this
        // prefab produces.
        var look = Make<MemberLook>(m =>
        {
            m.gameObject.AddComponent<Image>().sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
            m.Hair = config.Hair;
        });
        return EngineHost.BuildPrefab(() =>
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 40);
            // If T is itself an AthleteBrief it serves as the card; otherwise a separate
            // AthleteBrief is added. This way every row answers GetInfo for SlotOf.
            var row = go.AddComponent<T>();
            (row as AthleteBrief ?? go.AddComponent<AthleteBrief>()).Look = look;
            set(row);
            return go;
        });
    }

    /// <summary>
    /// Single throws if no row, or more than one row, shows the athlete, so a missing or doubled
    /// slot fails the fact.
    /// </summary>
    static T SlotOf<T>(System.Collections.Generic.IEnumerable<GameObject> rows, Athlete athlete) where T : Component =>
        rows.Single(r => r.GetComponent<AthleteBrief>().GetInfo() == athlete).GetComponent<T>();

    [Fact]
    public void TrainingPointsTrainAndLearnAChampion()
    {
        var athlete = team.Athletes[0];
        var attack = athlete.GetRawStat().Attack.Exp;
        // Attack 1 and New 2 use up the point pool (RemainPoint reaches 0), so the fourth New call
        // changes nothing and New stays at 2.
        athlete.PlusPoint("Attack");
        athlete.PlusPoint("New");
        athlete.PlusPoint("New");
        athlete.PlusPoint("New"); // over the facility's limit of 3
        Assert.Equal(0, athlete.RemainPoint);
        Assert.Equal(2, athlete.TrainingPoint("New"));
        // Taking the Attack point back and giving it to New leaves 3 New points and no Attack.
        athlete.MinusPoint("Attack");
        athlete.PlusPoint("New");
        athlete.SetNewChampCategory(ChampionCategory.Magic);
        // Names taken before training, so Except can pick out the one champion learned while the
        // days run.
        var champions = athlete.GetRawExps().Select(e => e.Name).ToList();

        RunTo(today.Time.Day + 2);

        // 3 "New" points a day: the second day learns a champion of the chosen kind, and the points follow it.
        var learned = athlete.GetRawExps().Select(e => e.Name).Except(champions).Single();
        // The learned champion's category matches the one set with SetNewChampCategory.
        Assert.Equal(ChampionCategory.Magic, config.Game.GetChampionByName(learned).Category);
        Assert.Equal(3, athlete.TrainingPoint(learned));
        Assert.Contains(today.NewsAll, n => n is NewChampionReportNews r && r.Athletes.Any(a => a.pick == learned));

        // With every point back on Attack, a single day must raise Attack exp above the value read
        // at the start.
        athlete.ResetPoint();
        athlete.PlusPoint("Attack");
        RunTo(today.Time.Day + 1);
        Assert.True(athlete.GetRawStat().Attack.Exp > attack);

        // The monthly report comes on the first week of each month from the second on.
        RunTo(5);
        // The report has an entry for every athlete on the team.
        Assert.Contains(today.NewsAll, n => n is TrainingReportNews r && r.Athletes.Count == team.Athletes.Count);
    }

    [Fact]
    public void WeeklyActivitiesEachSpendOneActivity()
    {
        var athlete = team.Athletes[0];
        var gold = today.Gold;
        var fans = athlete.Fan;

        // Streaming (StreamingProgress offline): a sure mission pays the day's reward and donations.
        var stream = StreamingHandler.CreateResult(athlete.ID, 100);
        // A mission value of 100 makes this stream succeed.
        Assert.True(stream.Success);
        Assert.True(stream.Reward > 0);
        // Gold after = gold before + reward + the gold of both donation lists. No other income
        // lands between the two reads.
        Assert.Equal(gold + stream.Reward + stream.Donations.Sum(d => d.Gold) + stream.AfterDonations.Sum(d => d.Gold), today.Gold);
        Assert.Equal(fans + stream.Fan, athlete.Fan);
        // One activity is available per day here, and streaming uses it up.
        Assert.Equal(0, today.RemainActivity);
        Assert.Equal(1, today.StreamingCount);

        // Special training (SpecialProgress offline): attack, then a champion swap the next day.
        RunTo(today.Time.Day + 1);
        // The next day restores the single activity.
        Assert.Equal(1, today.RemainActivity);
        gold = today.Gold;
        var attackExp = athlete.GetRawStat().Attack.Exp;
        // With these arguments the result names "attack" as its stat and costs the configured
        // StatCost.
        var trained = SpecialTrainingHandler.CreateResult(athlete, 0, 0);
        Assert.Equal("attack", trained.AfterStat);
        Assert.True(athlete.GetRawStat().Attack.Exp > attackExp);
        Assert.Equal(gold - config.SpecialTraining.StatCost, today.Gold);
        Assert.Equal(0, today.RemainActivity);

        RunTo(today.Time.Day + 1);
        var first = athlete.GetExps()[0].Name;
        // With these arguments the result swaps a champion: PreStat is the first entry of GetExps,
        // which leaves the raw list, and AfterStat joins it.
        var swap = SpecialTrainingHandler.CreateResult(athlete, 2, 1);
        Assert.Equal(first, swap.PreStat);
        Assert.DoesNotContain(athlete.GetRawExps(), e => e.Name == first);
        Assert.Contains(athlete.GetRawExps(), e => e.Name == swap.AfterStat);

        // Trait training (MentalProgress offline): all traits rerolled at the all-change cost.
        RunTo(today.Time.Day + 1);
        gold = today.Gold;
        // The returned list is the one now set as the athlete's Properties, and it is charged at
        // AllChangeCost.
        var traits = MentalHandler.CreateProperties(athlete, 3);
        Assert.Same(traits, athlete.Properties);
        Assert.NotEmpty(traits);
        Assert.Equal(gold - config.PropertyTraining.AllChangeCost, today.Gold);
        Assert.Equal(0, today.RemainActivity);
        // An athlete who holds the empty roll's "null" trait still trains one into an empty slot.
        RunTo(today.Time.Day + 1);
        // A single "null" trait is set by hand; with a count of 1 the first result still comes
        // back as "null".
        athlete.Properties = new List<AthleteProperty> { AthleteProperty.Create("null") };
        Assert.Equal("null", MentalHandler.CreateProperties(athlete, 1)[0].Name);
    }

    [Fact]
    public void RecruitJoinsTheAcademyWithinTheRecruitPeriod()
    {
        var gold = today.Gold;
        var scouter = config.Recruits[0];
        // Starts slot 0 with the first scouter config and charges its Cost immediately.
        today.TryRecruit(0);
        var slot = today.Recruits[0];
        Assert.Equal(RecruitInfo.State.Progress, slot.NowState);
        Assert.Equal(gold - scouter.Cost, today.Gold);

        // Counts from day 1, the first day of the new career, so the result is due after Term
        // days.
        RunTo(1 + scouter.Term);
        Assert.Equal(RecruitInfo.State.Result, slot.NowState);
        Assert.True(slot.NeedCheck);
        var rookie = slot.Result;
        gold = today.Gold;
        // Signing puts the rookie on the team and in the store as an Academy member, takes its
        // first salary and empties the slot.
        today.Recruit(0);
        Assert.Same(team, rookie.Team);
        Assert.Contains(rookie, team.Athletes);
        Assert.Same(rookie, store.Get<Athlete>(rookie.ID));
        Assert.Equal(AthleteBelong.Academy, rookie.Belong);
        Assert.Equal(gold - rookie.Salary, today.Gold);
        Assert.Equal(RecruitInfo.State.Empty, slot.NowState);

        // The next day's monthly report shows the newcomer (two days of records) against its first record.
        RunTo(5);
        var report = NewsView<TrainingReportView>(v =>
        {
            (v.Sub, v.Contents) = (Make<I18nLabel>(), Make<I18nLabel>());
            v.Container = Make<RectTransform>();
            var layout = ScriptableObject.CreateInstance<UILayoutConfig>();
            // Color keys entered into the layout config that the report rows are given.
            foreach (var key in new[] { "RankWin", "White", "WarnRed" })
                layout.Colors.Add(new UILayoutConfig.ColorEntry { Key = key });
            v.Slot = AthleteRow<TrainingReportAthlete>(a =>
            {
                a.LayoutConfig = layout;
                (a.AttackGaugeBG, a.AttackGreenGauge, a.AttackYellowGauge, a.AttackRedGauge) = (Make<RectTransform>(), Make<RectTransform>(), Make<RectTransform>(), Make<RectTransform>());
                (a.DefenceGaugeBG, a.DefenceGreenGauge, a.DefenceYellowGauge, a.DefenceRedGauge) = (Make<RectTransform>(), Make<RectTransform>(), Make<RectTransform>(), Make<RectTransform>());
                (a.AttackDelta, a.DefenceDelta) = (Make<Text>(), Make<Text>());
            });
        });
        // Only one training report can exist by day 5, so Single selects it.
        report.Init(today.NewsAll.OfType<TrainingReportNews>().Single(), false);
        Assert.Contains(report.Container.GetComponentsInChildren<TrainingReportAthlete>(), r => r.GetInfo() == rookie);

        // Renamed and released through the host's handlers (the member views' offline path does the same).
        AthleteSync.OnChangeNamePacket(new ChangeNamePacket { PlayerIndex = 0, ID = rookie.ID, Name = "Ace" });
        // The new name is stored through the I18n table under the athlete's Name key.
        Assert.Equal("Ace", I18n.Info.Table.Get(rookie.Name));

        // The roster deadline on day 7 asks for the first team; the recruit is moved up.
        RunTo(7);
        // Exactly one roster request is issued by day 7.
        var roster = today.NewsAll.OfType<RosterNews>().Single();
        Assert.Equal(team.Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).Select(a => a.ID), roster.FirstTeam);
        // The first team must hold between PlayerCount and PlayerCount + 1 athletes.
        Assert.Equal((today.PlayerCount, today.PlayerCount + 1), (roster.MinCount, roster.MaxCount));
        // Number to drop = FirstTeam.Count + 1 − MaxCount, so the rookie fits. For example, 6 on
        // the first team with a maximum of 6 gives 6 + 1 − 6 = 1 benched, leaving room for the
        // rookie as the sixth.
        var benched = roster.FirstTeam.Take(roster.FirstTeam.Count + 1 - roster.MaxCount).ToList();
        var view = NewsView<RosterContents>(v =>
        {
            v.Container = Make<GridContainer>(g => { g.Width = 2; g.Height = 3; });
            v.AthleteSlotPrefab = AthleteRow<RosterAthleteSlot>(r => r.Focused = new GameObject("Focused"));
            v.PageLabel = Make<Text>();
            (v.DescLabel, v.InfoLabel, v.StateLabel) = (Make<I18nLabel>(), Make<I18nLabel>(), Make<I18nLabel>());
            v.WarnLabel = Make<I18nLabel>().gameObject;
            (v.Rect, v.Complete) = (new GameObject("Rect"), new GameObject("Complete"));
        });
        view.Init(roster, false);
        // Data has a row for every athlete, not only the ones on the first team.
        Assert.Equal(team.Athletes.Count, view.Container.Data.Count);
        SlotOf<RosterAthleteSlot>(view.Container.Data, rookie).Click(); // the first team is full
        Assert.DoesNotContain(rookie.ID, roster.FirstTeam);
        // Clicking a first-team athlete removes them from the selection, which frees the places
        // the rookie's click then takes.
        foreach (var id in benched)
            SlotOf<RosterAthleteSlot>(view.Container.Data, store.Get<Athlete>(id)).Click();
        SlotOf<RosterAthleteSlot>(view.Container.Data, rookie).Click();
        // Confirming writes the selection back: chosen athletes become FirstTeam and dropped ones
        // become Academy.
        view.ConfirmNews();
        Assert.True(roster.IsComplete);
        Assert.True(view.Complete.activeSelf);
        Assert.Equal(AthleteBelong.FirstTeam, rookie.Belong);
        Assert.All(benched, id => Assert.Equal(AthleteBelong.Academy, store.Get<Athlete>(id).Belong));

        var count = team.Athletes.Count;
        // Firing removes the athlete from the team list and clears its Team reference.
        AthleteSync.OnAthleteFirePacket(new AthleteFirePacket { PlayerIndex = 0, ID = rookie.ID });
        Assert.Equal(count - 1, team.Athletes.Count);
        Assert.Null(rookie.Team);
    }

    [Fact]
    public void RecruitIsRefusedOutsideItsRules()
    {
        // A tab the facility has not unlocked.
        today.Recruits[0].Tab = 1;
        var gold = today.Gold;
        // Refused: the slot stays Empty and no gold is taken.
        today.TryRecruit(0);
        Assert.Equal(RecruitInfo.State.Empty, today.Recruits[0].NowState);
        Assert.Equal(gold, today.Gold);

        today.Recruits[0].Tab = 0;
        today.TryRecruit(0);
        RunTo(1 + config.Recruits[0].Term);
        // A full gaming house keeps the recruit waiting.
        var limit = today.Facility.AthleteLimit;
        // The limit is set to the current head count, so the house has no room; it is restored
        // afterwards so the next check tests gold alone.
        today.Facility.AthleteLimit = team.Athletes.Count;
        today.Recruit(0);
        Assert.Equal(RecruitInfo.State.Result, today.Recruits[0].NowState);
        today.Facility.AthleteLimit = limit;
        // Nor without gold for the first salary.
        var left = today.Gold;
        // Gold goes to zero here and is given back after the check.
        today.AddGold(-left);
        today.Recruit(0);
        Assert.Equal(RecruitInfo.State.Result, today.Recruits[0].NowState);
        today.AddGold(left);
        // After the recruit period (days 1-6) no one signs.
        RunTo(7);
        // Past the period, signing leaves the result waiting in the slot and never reaches the
        // team.
        today.Recruit(0);
        Assert.Equal(RecruitInfo.State.Result, today.Recruits[0].NowState);
        Assert.DoesNotContain(today.Recruits[0].Result, team.Athletes);
    }

    [Fact]
    public void SponsorOfferedOnItsDayIsSettledByTheLeague()
    {
        RunTo(5);
        var news = today.NewsAll.OfType<SponserNews>().Single();
        // The day-5 offer holds nine sponsors, and the view builds one slot for each.
        Assert.Equal(9, news.Sponsers.Count);
        var view = NewsView<SponserNewsContents>(v =>
        {
            (v.Config, v.SponserConfig) = (config, config.Sponser);
            (v.Desc, v.Result, v.Count, v.Name, v.Item) = (Make<I18nLabel>(), Make<I18nLabel>(), Make<I18nLabel>(), Make<I18nLabel>(), Make<I18nLabel>());
            v.Confirm = Make<Button>().gameObject;
            v.View = Make<RectTransform>();
            v.SponserSlot = EngineHost.BuildPrefab(() =>
            {
                var go = new GameObject("Slot", typeof(RectTransform));
                var slot = go.AddComponent<SponserNewsSlot>();
                (slot.SponserConfig, slot.Logo, slot.Name, slot.Selected) = (config.Sponser, go.AddComponent<Image>(), go.AddComponent<I18nLabel>(), new GameObject("Selected"));
                return go;
            });
            (v.ListPanel, v.ContentsPanel, v.Warn) = (new GameObject("List"), new GameObject("Contents"), new GameObject("Warn"));
            v.Logo = Make<Image>();
            (v.Condition, v.Pre, v.Income) = (Make<Text>(), Make<Text>(), Make<Text>());
            // The view is given four material labels.
            v.Materials = Enumerable.Range(0, 4).Select(_ => Make<Text>()).ToList();
        });
        view.Init(news, false);
        var slots = view.View.GetComponentsInChildren<SponserNewsSlot>();
        Assert.Equal(9, slots.Length);
        // The facility allows one: a second pick is refused until the first is dropped.
        slots[3].Click();
        // Refused while slot 3 is still selected, so the selection stays as the single sponsor.
        slots[5].Click();
        Assert.Equal(new[] { news.Sponsers[3] }, view.Selected);
        // Confirming moves the selection into today.Sponsers, where the league settles it.
        view.ConfirmNews();
        Assert.True(news.IsComplete);
        var sponsor = Assert.Single(today.Sponsers);
        Assert.Same(news.Sponsers[3], sponsor);

        // The league's matches feed the conditions; all are settled once the league is over:
        // a streak longer than the season fails at its end, any rank passes once the playoff is done.
        var streak = new Sponser { Key = "car", Condition = new WinStreakCondition(19) };
        var rank = new Sponser { Key = "pizza", Income = 40, Condition = new RankCondition(10) };
        today.Sponsers.AddRange(new[] { streak, rank });
        // Day 36 falls after both the league and the season have ended, as the next two checks
        // confirm.
        RunTo(36);
        Assert.True(today.NowSeasonStat.LeagueEnd);
        Assert.True(today.NowSeasonStat.IsEnd);
        Assert.NotEqual(SponserState.Progress, sponsor.State);
        Assert.Equal((SponserState.Failed, SponserState.Succeed), (streak.State, rank.State));
        // The offered sponsor may have won or lost, so the expected news title follows its final
        // state.
        var key = sponsor.State == SponserState.Succeed ? "news.sponser_succeed.title" : "news.sponser_failed.title";
        Assert.Contains(today.NewsAll, n => n.TitleKey == key);
    }

    [Fact]
    public void SponsorConditionsPayOrFailDaily()
    {
        var gold = today.Gold;
        // Its item is type 0 with ID 3, which shows up later in Items[0].
        var paid = new Sponser { Key = "cola", Income = 70, Materials = new[] { 1, 2, 3, 4 }, Condition = new WinCondition(1), Item = new SponserItem { Type = 0, ID = 3 } };
        var failed = new Sponser { Key = "bank", Income = 90, Condition = new DeathCondition(0) };
        var waiting = new Sponser { Key = "car", Income = 50, Condition = new ShutoutCondition(2) };
        today.Sponsers.AddRange(new[] { paid, failed, waiting });

        // A 2-1 league win and a game with deaths, as the match code reports them.
        RunTo(7);
        // The team's single league match on day 7.
        var match = store.Query<MatchSchedule>(m => m.Date.Day == 7 && m.Competition is League && (m.BlueTeam == team || m.RedTeam == team)).Single();
        // The scores are swapped according to the team's side, so the team wins 2-1 whether it
        // plays blue or red.
        match.ApplyMatchResult(match.BlueTeam == team ? 2 : 1, match.BlueTeam == team ? 1 : 2, 5, 5);
        today.ApplyGame(5, 3, new() { "Swordman" });
        // Materials and the gift count are captured before the settling day, so any gift that
        // arrives can be removed from the expected total.
        var materials = today.Materials.ToArray();
        var giftsBefore = today.NewsAll.OfType<GiftNews>().Count();
        RunTo(8);

        Assert.Equal(SponserState.Succeed, paid.State);
        Assert.Equal(SponserState.Failed, failed.State);
        Assert.Equal(SponserState.Progress, waiting.State);
        var gifts = today.NewsAll.OfType<GiftNews>().Skip(giftsBefore).ToList(); // one day in 40 brings materials too
        // Each material index must equal its earlier value plus the paid sponsor's amount plus
        // whatever the new gifts brought.
        Assert.Equal(materials.Select((m, i) => m + paid.Materials[i] + gifts.Sum(g => g.Materials[i])), today.Materials);
        Assert.Contains(3, today.Items[0]);
        Assert.Contains(today.NewsAll, n => n.TitleKey == "news.sponser_failed.title");
    }

    [Fact]
    public void UpgradePopupBuysWithPrerequisitesAndGold()
    {
        Make<FocusStack>();
        // A Modal is created so the popup's warning can be read from its text key.
        var modal = Make<Modal>(m =>
        {
            (m.Text, m.YesLabel, m.NoLabel) = (Make<I18nLabel>(), Make<I18nLabel>(), Make<I18nLabel>());
            m.NoButton = new GameObject("No");
        });
        var popup = Make<UpgradePopup>(p =>
        {
            p.gameObject.AddComponent<UIElement>();
            p.Upgrades = config.Upgrades;
            (p.TabTitle, p.InfoTitle, p.InfoDesc, p.InfoWarn) = (Make<I18nLabel>(), Make<I18nLabel>(), Make<I18nLabel>(), Make<I18nLabel>());
            (p.TabIcon, p.InfoIcon) = (Make<Image>(), Make<Image>());
            (p.TabUpgrade, p.TabUpgradeButton, p.InfoDone, p.InfoCostBlock, p.Cover) = (new GameObject(), new GameObject(), new GameObject(), new GameObject(), new GameObject());
            p.List = Make<RectTransform>();
            (p.InfoCost, p.Gold) = (Make<Text>(), Make<Text>());
            p.SlotPrefab = EngineHost.BuildPrefab(() =>
            {
                var go = new GameObject("UpgradeSlot", typeof(RectTransform));
                var slot = go.AddComponent<UpgradeSlot>();
                (slot.Name, slot.Icon, slot.Cost) = (go.AddComponent<I18nLabel>(), go.AddComponent<Image>(), go.AddComponent<Text>());
                (slot.DoneText, slot.Done, slot.Locked, slot.Next) = (new GameObject(), new GameObject(), new GameObject(), new GameObject());
                return go;
            });
        });

        // Tab 1 lists what the first house (the career's own) opens.
        popup.Open();
        // The level-1 gaming house, which the career starts with.
        var house1 = config.Upgrades.Single(u => u.Type == UpgradeType.GamingHouse && u.Level == 1);
        // The first tab lists exactly the level-1 upgrades whose prerequisites include that house,
        // in config order.
        Assert.Equal(config.Upgrades.Where(u => u.Pre.Contains(house1) && u.Level == 1), popup.List.GetComponentsInChildren<UpgradeSlot>().Select(s => s.Config));
        var gold = today.Gold;

        // Tab 2 waits for the second house, which is refused without gold.
        popup.OnRB();
        // The second tab is covered until the second house is built.
        Assert.True(popup.Cover.activeSelf);
        popup.GamingHouseUpgrade();
        Assert.Equal("upgrade.no_gold", modal.Text.Key);
        // Confirming the warning does not buy anything: the house stays undone and gold is
        // unchanged.
        modal.Yes();
        Assert.False(config.Upgrades.Single(u => u.Type == UpgradeType.GamingHouse && u.Level == 2).IsDone(0));
        Assert.Equal(gold, today.Gold);
    }

    [Fact]
    public void EveryUpgradeChangesTheFacility()
    {
        // Enough gold is added to pay for every upgrade in the config.
        today.AddGold(config.Upgrades.Sum(u => u.Cost));
        foreach (var upgrade in config.Upgrades)
            upgrade.Apply(0);
        Assert.All(config.Upgrades, u => Assert.True(u.IsDone(0)));
        // All upgrades except the first are paid for, since the first house comes with the career,
        // so its cost remains in the balance.
        Assert.Equal(GameData.StartGold + config.Upgrades[0].Cost, today.Gold); // the first house comes with the career

        var f = today.Facility;
        // Facility values after every upgrade is applied.
        Assert.Equal((8, 4, 2, 2, 10, 1, 15), (f.AthleteLimit, f.TrainingLimit, f.SimulationLimit, f.RecruitLimit, f.RecruitCost, f.RecruitSpeed, f.RecruitUsable));
        Assert.Equal((2, 2, 15, 1, 10, 10), (f.SponserLimit, f.EquipSlotLimit, f.EquipSpeed, f.EquipCost, f.ContractCost, f.Property));
        Assert.Equal((2, 2, true, true, true), (f.MaxActivity, f.MaxStrategy, f.CanUseCategoryNew, f.CanUseComboStrategy, f.CanUseDistanceStrategy));
        // Two making slots are open and waiting; the third remains locked.
        Assert.Equal(new[] { MakingState.Wait, MakingState.Wait, MakingState.Locked }, today.Makings.Select(m => m.State));
        Assert.Equal((2, 2), (today.RemainActivity, today.RemainSimulation));
    }

    [Fact]
    public void ItemsAreCraftedEquippedAndGiven()
    {
        // The first making slot opens with its upgrade.
        var make = config.Upgrades.Single(u => u.Type == UpgradeType.EquipMake);
        // Building the making upgrade opens the first making slot.
        make.Apply(0);
        var slot = today.Makings[0];
        Assert.Equal(MakingState.Wait, slot.State);

        // 5 owned materials of the first kind, 3 of the second paid in gold.
        today.AddMaterial(0, 5);
        // Slot 0 will use 5 units of material 0 (all of them, after the 5 added) and 3 units of
        // material 1, which is not owned.
        today.SetMakingUsed(0, 0, 5);
        today.SetMakingUsed(0, 1, 3);
        var gold = today.Gold;
        today.StartMaking(0);
        Assert.Equal(MakingState.Making, slot.State);
        // Missing units are paid in gold at 10 − EquipCost each. With EquipCost 2, for instance,
        // that comes to 3 × 8 = 24 gold.
        Assert.Equal(gold - 3 * (10 - today.Facility.EquipCost), today.Gold);
        Assert.Equal(0, today.Materials[0]);

        RunTo(today.Time.Day + 1); // 8 work at speed 10
        Assert.Equal(MakingState.Done, slot.State);
        // The item the finished slot produces, used as the expected result.
        var expected = slot.Make(config);
        // A gift on the way may have brought this very item; the first one made is a new one.
        today.Items[(int)expected.Type].Remove(expected.ID);
        // The item is new, so it is added and recorded in ItemGet, and the slot goes back to Wait.
        var (duplicate, item) = today.CreateItem(0);
        Assert.False(duplicate);
        Assert.Same(expected, item);
        Assert.Contains(item.ID, today.Items[(int)item.Type]);
        Assert.Contains(((int)item.Type, item.ID), today.ItemGet);
        Assert.Equal(MakingState.Wait, slot.State);

        today.ChangeEquip((int)item.Type, item.ID);
        Assert.Equal(item.ID, today.Equip[(int)item.Type]);
        // Equipping applies one buff per item option, with types matching in the same order.
        Assert.Equal(item.Options.Select(o => o.Data.GetType()), today.Buffs.Select(b => b.GetType()));
        today.ChangeEquip((int)item.Type, config.Items[(int)item.Type].Count - 1); // not owned
        Assert.Equal(item.ID, today.Equip[(int)item.Type]);

        // A second item the team already owns is sold for its price.
        today.StartMaking(0);
        RunTo(today.Time.Day + 1);
        var again = slot.Make(config);
        // The item is given to the team first, so making it again produces a duplicate.
        today.AddItem((int)again.Type, again.ID, false);
        gold = today.Gold;
        var count = today.Items[(int)again.Type].Count;
        // A duplicate is sold: gold rises by its Price and the owned count does not change.
        Assert.True(today.CreateItem(0).Item1);
        Assert.Equal(gold + again.Price, today.Gold);
        Assert.Equal(count, today.Items[(int)again.Type].Count);

        // A gift (one day in 40 off scrim days) gives two materials or an unowned item.
        var materials = today.Materials.Sum();
        var giftsBefore = today.NewsAll.OfType<GiftNews>().Count(); // an earlier day's is in the materials already
        RunTo(7);
        // Runs single days, up to 400 of them, until a new gift news item appears.
        for (int i = 0; i < 400 && today.NewsAll.OfType<GiftNews>().Count() == giftsBefore; i++)
            TodayData.ProcessDay();
        // Single requires that exactly one new gift arrived.
        var gift = today.NewsAll.OfType<GiftNews>().Skip(giftsBefore).Single();
        // A non-negative ItemType means the gift was an item; otherwise it brought materials,
        // which add to the total.
        if (gift.ItemType >= 0)
            Assert.Contains(gift.ItemID, today.Items[gift.ItemType]);
        else
            Assert.Equal(materials + gift.Materials.Sum(), today.Materials.Sum());
    }

    [Fact]
    public void MilestoneWinsGrantTitleItems()
    {
        // Ten 2-1 match wins, as MatchSchedule reports them, give gem 11.
        for (int i = 0; i < 10; i++)
            EventHandler.Publish(new MatchWinEvent { MyTeam = 0, MySet = 2, EnemySet = 1 });
        // Ten 2-1 wins add gem 11 to the gem items.
        Assert.Contains(11, today.Items[(int)ConfigCommon.ItemType.Gem]);
        // The win counter is kept in the event data under the key for this score.
        Assert.Equal(10, store.Get<EventData>(0).GetInt("ItemChecker/Match/Win2:1"));
        Assert.Contains(today.NewsAll, n => n.TitleKey == "news.equip.title");
    }
}
