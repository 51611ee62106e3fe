// The start: the engine's part and no more. Loads data/, brings up a scene's root objects with their inspector
// fields, runs the life cycle and the frame loop, hands key presses typed on standard input to the input
// system's messages, and brings up the scene the code asks for with SceneManager.LoadScene.
//
//   dotnet run --project start [Scene] [--Field=value ...] [--games=N] [--frames=N] [--save=DIR]
//
// Scene: TitleScene (default), InGameScene, MatchScene, RoomListScene, SingleMatchLobbyScene, LeagueLobbyScene,
// TestStarter, TestMatchHandler, BanPickTestHandler, TestLobbyHandler.
// --Field=value sets an inspector field of the scene's root component (TestStarter --Level=Pro --Gold=5000).
// Keys (one or more a line): A B X Y LB RB LT RT Menu View ESC Up Down Left Right; Type.Method[=argument] presses
// a button of the scene that calls that component's method; Type.Field=text types into that text field.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class Program
{
    public readonly DataLoader Loader;
    public readonly Config Config;
    public readonly Dictionary<string, string> Options = new Dictionary<string, string>();
    public Component RootComponent;
    public int GamesShown;
    readonly ConcurrentQueue<string> keys = new ConcurrentQueue<string>();
    bool inputEnded;

    public Program(string save)
    {
        Loader = new DataLoader();
        // Prefab fields and the components their copies are asked for.
        SceneBuilder.Prefab<Credit>("HeaderPrefab", typeof(I18nLabel));
        SceneBuilder.Prefab<Credit>("ContentsPrefab", typeof(I18nLabel));
        SceneBuilder.Prefab<ChampionView>("InfoUI", typeof(MatchChampion));
        SceneBuilder.Field<DiceView>("Image", typeof(SpriteRenderer));
        // The champions' own view parts (data/Views): the overlay's ult icon effect, the gunner's upper body, the slot
        // machine that lands, the lines of the gunner's ult.
        SceneBuilder.Field<MatchChampion>("UltIcon", typeof(Coffee.UIExtensions.UIEffect));
        SceneBuilder.Prefab<GunnerAnimation>("UpperBody", "Views/GunnerUpper");
        SceneBuilder.Field<SlotMachineView>("Machine", typeof(Animator));
        SceneBuilder.Prefab<GunnerUltEffect>("LinePrefab", typeof(GunnerUltLine));
        // InGameScene: the next-day popup's button (the popup stays when B closes it), the house of each level.
        SceneBuilder.Value<InGameManager>("MatchScene", "MatchScene");
        SceneBuilder.Value<InGameManager>("SeasonResultScene", "SeasonResultScene");
        SceneBuilder.Button<InGameManager>("NextPopup", m => m.NextDay());
        SceneBuilder.Field<InGameManager>("NextPopup", typeof(ActiveWhenPop));
        SceneBuilder.Prefab<InGameManager>("HousePrefab", "Scenes/House", "Scenes/House", "Scenes/House");
        SceneBuilder.Prefab<GamingHouse>("Coach", "Scenes/Coach");
        // The house's spots: vases the athletes water, and a spot to stand.
        SceneBuilder.List<GamingHouse>("Places", typeof(HouseVase), typeof(HouseVase), typeof(HouseVase), typeof(HousePlace));
        SceneBuilder.List<Ver2.ProgressSchedule>("Slots", 4);
        SceneBuilder.Labels<Ver2.ProgressSchedule>(("MonthLabel", "schedule.month"));
        SceneBuilder.Labels<Ver2.ScheduleSlot>(("WeekHeader", "schedule.week"));
        foreach (var day in new[] { "SkipPrefab", "RecruitPrefab", "DefaultPrefab" }) SceneBuilder.Prefab<Ver2.ScheduleSlot>(day, typeof(Ver2.ScheduleContents));
        SceneBuilder.Prefab<Ver2.ScheduleSlot>("MatchPrefab", typeof(Ver2.MatchContents));
        SceneBuilder.Prefab<Ver2.ScheduleSlot>("PracticePrefab", typeof(Ver2.PracticeContents));
        SceneBuilder.Prefab<Ver2.MatchContents>("Prefab", typeof(Ver2.ScheduleMatchInfo));
        // MatchScene.
        SceneBuilder.List<MatchHandler>("BlueAthletes", 4);
        SceneBuilder.List<MatchHandler>("RedAthletes", 4);
        SceneBuilder.With<MatchAthleteSlot>(typeof(Syvovan.UI.UIElement), typeof(UIHover));
        SceneBuilder.Empty<SwapHandler>("Selected", "Hovered");
        SceneBuilder.With<MatchSelectPanel>(typeof(CanvasGroup), typeof(Syvovan.UI.UIElement));
        // The line-up panels show when they are filled (MatchSelectPanel.Init); the locker room's is never filled.
        SceneBuilder.Hidden<MatchHandler>("SelectPanel");
        SceneBuilder.Hidden<MatchHandler>("MultiSelectPanel");
        SceneBuilder.Hidden<LockerRoom>("SelectPanel");
        SceneBuilder.Hidden<MatchHandler>("StrategyPanel"); // shown by its Init (View on the swap screen)
        foreach (var side in new[] { "BlueMove", "RedMove", "BlueCards", "RedCards" }) SceneBuilder.List<StadiumIntro>(side, 4);
        SceneBuilder.Prefab<StadiumIntro>("AthletePrefab", "Scenes/StadiumAthlete");
        SceneBuilder.Labels<StadiumIntro>(("BlueState", "match.intro.team_info"), ("RedState", "match.intro.team_info"));
        SceneBuilder.Field<MatchHandler>("BanPickPanel", typeof(BanPickView), typeof(CanvasGroup), typeof(Syvovan.UI.UIElement));
        SceneBuilder.Field<MatchHandler>("Blocked", typeof(UnityEngine.UI.Image));
        SceneBuilder.Field<MatchHandler>("Swap", typeof(CanvasGroup));
        SceneBuilder.With<MatchResultPanel>(typeof(CanvasGroup));
        SceneBuilder.With<MatchResultLeague>(typeof(Syvovan.UI.UIElement));
        SceneBuilder.List<MatchResultReward>("Materials", 4);
        SceneBuilder.Value<MatchRankBoard>("InGameScene", "InGameScene");
        SceneBuilder.Value<MatchRankBoard>("EndingScene", "EndingScene");
        SceneBuilder.With<LockerRoomView>(typeof(SpriteRenderer), typeof(LockerRoomClock));
        SceneBuilder.With<LockerRoomBubble>(typeof(CanvasGroup));
        SceneBuilder.Field<LockerRoomChat>("Panel", typeof(Syvovan.UI.UIElement));
        foreach (var icon in new[] { "Condition", "Attack", "Defence" }) SceneBuilder.Field<LockerRoomPlayer>(icon, typeof(SpriteRenderer));
        SceneBuilder.List<LockerRoomChat>("Buttons", 4);
        SceneBuilder.Choices<LockerRoomChat>("Buttons", "Panel", (chat, i) => chat.Select(i));
        foreach (var place in new[] { "Chairs", "CandSit", "Standing", "ChairSits", "CandEnds" }) SceneBuilder.List<LockerRoomView>(place, 6);
        SceneBuilder.Prefab<LockerRoomView>("CoachPrefab", "Scenes/LockerRoomCoach");
        SceneBuilder.Prefab<LockerRoomView>("PlayerPrefab", "Scenes/LockerRoomPlayer");
        SceneBuilder.Prefab<LockerRoomView>("ObjectPrefab", typeof(SpriteRenderer), typeof(LockerRoomObject));
        SceneBuilder.List<LockerRoomObject>("Sprites", 3);
        SceneBuilder.List<LockerRoomView>("Path", 2);
        SceneBuilder.Field<MatchHandler>("ExtendNumber", typeof(UnityEngine.UI.Text));
        SceneBuilder.Prefab<MatchKillLogList>("LogPrefab", typeof(I18nLabel));
        SceneBuilder.Prefab<BanPickView>("BanPickSlot", typeof(BanPickSlot));
        SceneBuilder.Click<BanPickSlot>(s => s.OnSelect());
        SceneBuilder.With<BanPickSlot>(typeof(Syvovan.UI.UIElement));
        foreach (var anim in new[] { "BanAnim", "BluePickAnim", "RedPickAnim" }) SceneBuilder.Field<BanPickSlot>(anim, typeof(SlotAnim));
        SceneBuilder.Field<BanPickSlot>("Face", typeof(Coffee.UIExtensions.UIEffect));
        SceneBuilder.Field<BanPickView>("Phase", typeof(UnityEngine.UI.Image));
        SceneBuilder.List<BanPickView>("BlueBan", 3);
        SceneBuilder.List<BanPickView>("RedBan", 3);
        SceneBuilder.List<BanPickView>("TagButtons", 6);
        SceneBuilder.With<MatchSelectSlot>(typeof(Ver2.AthleteBrief));
        SceneBuilder.List<MatchSelectPanel>("Players", 6);
        SceneBuilder.List<MatchSelectPanel>("Enemies", 6);
        SceneBuilder.Field<MatchHandler>("BluePanel", typeof(CanvasGroup));
        SceneBuilder.Field<MatchHandler>("RedPanel", typeof(CanvasGroup));
        SceneBuilder.With<Ver2.MemberLook>(typeof(UnityEngine.UI.Image));
        SceneBuilder.Prefab<Ver2.AthleteBrief>("ExpSlot", typeof(Ver2.MemberChampSlot), typeof(ExpColorSetter), typeof(UIHover));
        SceneBuilder.Prefab<Ver2.AthleteBrief>("PropSlot", typeof(Ver2.MemberPropertySlot));
        SceneBuilder.Prefab<Ver2.AthleteBrief>("StarFull", typeof(UnityEngine.UI.Image)); // a star of the potential
        SceneBuilder.Prefab<Ver2.AthleteBrief>("StarEmpty", typeof(UnityEngine.UI.Image));
        SceneBuilder.Prefab<MatchAthleteSlot>("PropSlot", typeof(Ver2.MemberPropertySlot));
        SceneBuilder.Prefab<MatchSelectSlot>("PropSlot", typeof(Ver2.MemberPropertySlot));
        SceneBuilder.Prefab<MatchAthleteSlot>("DeathPrefab", typeof(DeathIndicator));
        SceneBuilder.Prefab<MatchResultLeague>("MatchPrefab", typeof(MatchResultItem));
        SceneBuilder.Prefab<MatchResultLeague>("RankPrefab", typeof(MatchRankTeam));
        SceneBuilder.Prefab<StadiumIntro>("ChatPrefab", typeof(StadiumChat), typeof(CanvasGroup));
        SceneBuilder.Prefab<LockerRoomPeople>("NamePrefab", typeof(UnityEngine.UI.Text), typeof(Ver2.LockerRoomName));
        // The match screen: the strategy panel's choices, surrender, pause, the results boards, the stadium and the
        // locker room's clock.
        SceneBuilder.With<StrategyPanel>(typeof(CanvasGroup), typeof(Syvovan.UI.UIElement));
        foreach (var list in new[] { "Timings", "Combos", "Distances", "ApplyLabels", "ApplyLocks" }) SceneBuilder.List<StrategyPanel>(list, 3);
        SceneBuilder.Choices<StrategyPanel>("Timings", null, (p, i) => p.SetTiming(i));
        SceneBuilder.Choices<StrategyPanel>("Combos", "ComboContainer", (p, i) => p.SetCombo(i));
        SceneBuilder.Choices<StrategyPanel>("Distances", "DistanceContainer", (p, i) => p.SetDistance(i));
        SceneBuilder.Field<MatchHandler>("SurrenderUI", typeof(SurrenderUI), typeof(UIHover), typeof(Syvovan.UI.UIElement));
        SceneBuilder.Field<MatchHandler>("Downsampling", typeof(Downsampling));
        SceneBuilder.Field<MatchHandler>("MultiSwapTimeLimit", typeof(MatchMultiTimeViewer));
        SceneBuilder.Field<MatchResultPanel>("ProcessButton", typeof(ProcessButton), typeof(UnityEngine.UI.Button));
        SceneBuilder.Button<MatchResultPanel>("ProcessButton", p => p.Process());
        SceneBuilder.With<MatchAthleteSlot>(typeof(MatchPropertyViewer));
        SceneBuilder.Field<PauseHandler>("PauseUI", typeof(CanvasGroup), typeof(Syvovan.UI.UIElement));
        SceneBuilder.Button<PauseHandler>("PauseUI", p => p.Quit());
        SceneBuilder.Hidden<PauseHandler>("PauseUI");
        SceneBuilder.Field<MatchResultLeague>("RankView", typeof(UnityEngine.UI.VerticalLayoutGroup));
        SceneBuilder.With<Ver2.MatchResultWorlds>(typeof(Syvovan.UI.UIElement));
        foreach (var (round, slots) in new[] { ("R16", 16), ("R8", 8), ("R4", 4), ("Final", 2) }) SceneBuilder.List<Ver2.MatchResultWorlds>(round, slots);
        SceneBuilder.Prefab<StadiumIntro>("Stadium", "Scenes/Stadium");
        SceneBuilder.Prefab<Stadium>("BirdPrefab", typeof(SpriteRenderer));
        SceneBuilder.List<LockerRoomClock>("Digit", 10);
        // News contents.
        SceneBuilder.With<Ver2.NewsPanel>(typeof(Syvovan.UI.UILayout));
        SceneBuilder.Field<Ver2.SponserNewsContents>("Confirm", typeof(UnityEngine.UI.Button));
        SceneBuilder.Prefab<Ver2.SponserNewsContents>("SponserSlot", typeof(Ver2.SponserNewsSlot));
        SceneBuilder.Click<Ver2.SponserNewsSlot>(s => s.Click());
        SceneBuilder.Value<Syvovan.UI.GridContainer>("Width", 3);
        SceneBuilder.Value<Syvovan.UI.GridContainer>("Height", 2);
        SceneBuilder.Prefab<Ver2.RosterContents>("AthleteSlotPrefab", typeof(Ver2.AthleteBrief), typeof(Ver2.RosterAthleteSlot));
        SceneBuilder.Click<Ver2.RosterAthleteSlot>(s => s.Click());
        SceneBuilder.With<UIHover>(typeof(Syvovan.UI.UIElement));
        SceneBuilder.Field<Ver2.RosterContents>("WarnLabel", typeof(I18nLabel));
        SceneBuilder.Labels<Ver2.RosterContents>(("WarnLabel", "member.first_warn"));
        SceneBuilder.Prefab<TrainingReportView>("Slot", typeof(TrainingReportAthlete));
        SceneBuilder.Prefab<EventMatchResultView>("SlotPrefab", typeof(TrainingReportAthlete));
        SceneBuilder.Prefab<GiftView>("SlotPrefab", typeof(GiftSlot));
        SceneBuilder.Prefab<Ver2.PatchContents>("NewChampPrefab", typeof(Ver2.PatchNewChampion));
        SceneBuilder.Prefab<Ver2.PatchContents>("AdjustPrefab", typeof(Ver2.PatchAdjust));
        SceneBuilder.Prefab<MatchChampion>("HpDeltaValue", typeof(HPDeltaValue));
        SceneBuilder.Prefab<Ver2.PatchNewChampion>("SlotPrefab", typeof(Ver2.PatchNewChampionSlot));
        SceneBuilder.Prefab<Ver2.PatchAdjust>("AdjustSlot", typeof(Ver2.PatchAdjustSlot));
        SceneBuilder.Prefab<Ver2.InterviewContents>("AskPrefab", typeof(InterviewAsk));
        SceneBuilder.Labels<InterviewAsk>(("PreAsk", "news.interview.pre_ask"));
        SceneBuilder.Prefab<Ver2.PracticeNewsContents>("TeamSlot", typeof(Ver2.PracticeNewsSlot));
        SceneBuilder.Click<Ver2.PracticeNewsSlot>(s => s.Click());
        SceneBuilder.Field<Ver2.PracticeNewsContents>("Confirm", typeof(UnityEngine.UI.Button));
        SceneBuilder.List<GiftSlot>("MaterialIcon", 4);
        SceneBuilder.List<Ver2.SponserNewsContents>("Materials", 4);
        SceneBuilder.Prefab<Ver2.ContractNewsContents>("AthleteSlotPrefab", typeof(Ver2.ContractSlot), typeof(Ver2.AthleteBrief));
        SceneBuilder.Button<Ver2.ContractSlot>("OkButton", s => s.OkClick());
        SceneBuilder.Button<Ver2.ContractSlot>("CancelButton", s => s.CancelClick());
        SceneBuilder.Prefab<Ver2.InterviewContents>("AnswerPrefab", typeof(InterviewAnswer));
        SceneBuilder.List<InterviewAnswer>("Answers", 4);
        SceneBuilder.Choices<InterviewAnswer>("Answers", null, (a, i) => a.Answer(i));
        SceneBuilder.Prefab<Ver2.InterviewContents>("ResultPrefab", typeof(InterviewResult));
        SceneBuilder.Prefab<InterviewResult>("ResponseSlot", typeof(Ver2.InterviewResponseSlot));
        SceneBuilder.Prefab<InterviewResult>("NoResponseSlot", typeof(I18nLabel));
        SceneBuilder.Labels<InterviewResult>(("Answer", "news.interview.answer"));
        SceneBuilder.Labels<Ver2.InterviewResponseSlot>(("Answer", "news.interview.fan_response"));
        SceneBuilder.List<MetaReportView>("Meta", 3);
        SceneBuilder.List<MetaReportView>("Synergy", 2);
        SceneBuilder.List<MetaReportView>("Pick", 5);
        SceneBuilder.Labels<MetaReportMetaSlot>(("VsCount", "news.meta_report.vs"));
        SceneBuilder.Labels<MetaReportSynergySlot>(("Match", "news.meta_report.match"), ("WinLose", "news.meta_report.win_lose"), ("WinRate", "news.meta_report.win_rate"), ("Rate", "news.meta_report.rate"));
        SceneBuilder.List<EventMatchRequestNewsView>("Buttons", 4);
        SceneBuilder.Choices<EventMatchRequestNewsView>("Buttons", "Container", (v, i) => v.OnSelect(i));
        SceneBuilder.Prefab<WorldsReportView>("SlotPrefab", typeof(WorldsReportSlot));
        SceneBuilder.Labels<WorldsReportSlot>(("Win", "history.worlds_win"), ("Sec", "history.worlds_second"));
        SceneBuilder.Prefab<AthleteInfoPopup>("SlotPrefab", typeof(Ver2.AthleteBrief));
        SceneBuilder.Labels<AthleteInfoPopup>(("Name", "multiplayer.lobby.info.team"));
        SceneBuilder.Prefab<TrainingReportAthlete>("ExpSlot", typeof(TrainingReportChamp), typeof(ExpColorSetter), typeof(UIHover));
        SceneBuilder.Prefab<NewChampionReportView>("Slot", typeof(Ver2.AthleteBrief));
        SceneBuilder.Field<Ver2.MemberChampSlot>("Pick", typeof(UnityEngine.UI.Image));
        SceneBuilder.Prefab<Ver2.SaveUI>("SlotPrefab", typeof(Ver2.SaveSlot));
        // TitleScene: the windows of the title's menu and their cells. The plain new game has no New Game+ panel
        // (New Game+ has a new-game panel of its own); a save row's button is its Action child.
        SceneBuilder.Value<NewGamePanel>("TitleScene", "TitleScene");
        SceneBuilder.Empty<NewGamePanel>("Plus");
        SceneBuilder.List<NewGamePanel>("Symbols", 8);
        SceneBuilder.List<NewGamePanel>("Hairs", 4);
        SceneBuilder.Button<MultiplayerButtons>("MultiButtons", m => m.OpenLobbyList());
        SceneBuilder.List<ProfilePanel>("Symbols", 8);
        SceneBuilder.List<ProfilePanel>("Hairs", 4);
        SceneBuilder.List<ChangeTeamInfoPopup>("Symbols", 8);
        SceneBuilder.Click<NewGameSymbolSelector>(s => s.Select());
        SceneBuilder.Click<NewGameHairSelector>(s => s.Select());
        SceneBuilder.Value<NewGamePlusBanpick>("DefaultOption", 3);
        SceneBuilder.Value<NewGamePlusIntensity>("DefaultOption", 1);
        SceneBuilder.Value<NewGamePlusTerm>("DefaultOption", 1);
        SceneBuilder.Prefab<Ver2.LoadUI>("SlotPrefab", typeof(Ver2.LoadSlot));
        SceneBuilder.Prefab<Ver2.LoadUI>("CategorySlotPrefab", new Type[0]);
        SceneBuilder.Field<Ver2.LoadSlot>("Action", typeof(UnityEngine.UI.Button), typeof(UIFirstFocus));
        SceneBuilder.Button<Ver2.LoadSlot>("Action", s => s.Click());
        SceneBuilder.Labels<Ver2.LoadSlot>(("LeagueName", "league.season"), ("State", "match.intro.team_info"), ("Playing", "save.play_time"));
        SceneBuilder.Prefab<TeamListPopup>("BigPrefab", typeof(TeamListSlot), typeof(UIFirstFocus));
        SceneBuilder.Prefab<TeamListPopup>("SmallPrefab", typeof(TeamListSlot), typeof(UIFirstFocus));
        SceneBuilder.Click<TeamListSlot>(s => s.Click());
        SceneBuilder.Value<ResolutionManager>("Resolutions", new List<Vector2Int> { new(1280, 720), new(1600, 900), new(1920, 1080) });
        SceneBuilder.Field<AudioHandler>("BGM", typeof(VolumeChanger));
        SceneBuilder.Value<VolumeChanger>("Key", "BGMVolume");
        SceneBuilder.Value<Credit>("Speed", 60f);
        // The weekly panel (X): its activities' buttons, then for each the athlete list, the choice and the progress.
        SceneBuilder.List<WeeklyPanel>("Slots", 3);
        SceneBuilder.Choices<WeeklyPanel>("Slots", null, w => w.OpenStreaming(), w => w.OpenSpecial(), w => w.OpenMental());
        SceneBuilder.Labels<WeeklyPanel>(("State", "weekly.remain"));
        SceneBuilder.With<ActivitySlot>(typeof(UIHover), typeof(Syvovan.UI.UIElement));
        SceneBuilder.Prefab<StreamingAthleteSelect>("SlotPrefab", typeof(StreamingAthleteSlot), typeof(Ver2.AthleteBrief));
        SceneBuilder.Prefab<SpecialAthleteSelect>("SlotPrefab", typeof(SpecialAthleteSlot), typeof(Ver2.AthleteBrief));
        SceneBuilder.Prefab<MentalAthleteSelect>("SlotPrefab", typeof(MentalAthleteSlot), typeof(Ver2.AthleteBrief));
        SceneBuilder.Click<StreamingAthleteSlot>(s => s.Click());
        SceneBuilder.Click<SpecialAthleteSlot>(s => s.Click());
        SceneBuilder.Click<MentalAthleteSlot>(s => s.Click());
        SceneBuilder.Field<StreamingMissionSelect>("Scenario", typeof(HairMover), typeof(Animator), typeof(StreamingAthlete));
        SceneBuilder.Value<StreamingAthlete>("Speed", 1f);
        SceneBuilder.Prefab<StreamingMissionSelect>("MissionPrefab", typeof(StreamingMissionSlot), typeof(UIHover));
        SceneBuilder.Labels<StreamingMissionSelect>(("State", "athlete.name"), ("Prob", "weekly.streaming.prob"), ("Reward", "weekly.streaming.reward"));
        SceneBuilder.Click<StreamingMissionSlot>(s => s.Click());
        SceneBuilder.Field<StreamingProgress>("Result", typeof(I18nLabel));
        SceneBuilder.Field<StreamingProgress>("Scenario", typeof(Animator));
        SceneBuilder.Prefab<StreamingProgress>("ChatPrefab", typeof(UnityEngine.UI.Text), typeof(StreamingChat));
        SceneBuilder.Prefab<StreamingProgress>("DonationPrefab", typeof(I18nLabel), typeof(StreamingDonation));
        SceneBuilder.Labels<StreamingProgress>(("State", "athlete.name"), ("DonationPrefab", "weekly.streaming.donation"));
        SceneBuilder.List<StreamingProgress>("DonationIconPrefab", 1);
        SceneBuilder.List<SpecialAthleteSelect>("Backgrounds", 3);
        SceneBuilder.With<SpecialTrainingSelect>(typeof(Ver2.AthleteBrief));
        SceneBuilder.Prefab<SpecialTrainingSelect>("ExpSlot", typeof(Ver2.MemberChampSlot), typeof(ExpColorSetter), typeof(UIHover), typeof(SpecialTrainingSlot));
        SceneBuilder.Field<SpecialTrainingSelect>("Athlete", typeof(HairMover), typeof(Animator));
        // The swap choices of a champion lie in ExpChanges, which shows only while a champion is chosen.
        SceneBuilder.List<SpecialTrainingSelect>("Subs", 7);
        SceneBuilder.Choices<SpecialTrainingSelect>("Subs", "ExpChanges", (s, i) => s.Subs[i].Select());
        SceneBuilder.Click<SpecialTrainingSlot>(s => s.Select());
        SceneBuilder.With<SpecialProgress>(typeof(Ver2.AthleteBrief));
        foreach (var actor in new[] { "Athlete", "Coach" }) SceneBuilder.Field<SpecialProgress>(actor, typeof(Animator));
        SceneBuilder.Field<SpecialProgress>("StatChampion", typeof(UnityEngine.UI.Image));
        SceneBuilder.Labels<SpecialTrainingSelect>(("Cost", "weekly.cost"));
        SceneBuilder.Labels<SpecialProgress>(("State", "weekly.stat.progress"), ("ChangeResult", "weekly.stat.done.change"));
        SceneBuilder.Under<SpecialProgress>("Progress", "State", "Gauge", "Bar");
        SceneBuilder.Hidden<SpecialProgress>("SuperEffect"); // shown in a great success
        SceneBuilder.Under<SpecialProgress>("ChangeDone", "ChangeResult", "Pre", "After", "ChangePreName", "ChangePreValue", "ChangeAfterName", "ChangeAfterValue", "ChangeGreat");
        SceneBuilder.Under<SpecialProgress>("StatDone", "StatUp", "StatName", "StatAttack", "StatDefence", "StatChampion", "StatDoneBG", "StatGreenGauge", "StatYellowGauge", "StatGetResult", "StatValue", "StatGreat");
        SceneBuilder.With<MentalPropertySelect>(typeof(Ver2.AthleteBrief));
        SceneBuilder.Field<MentalPropertySelect>("AthleteView", typeof(HairMover), typeof(Animator));
        foreach (var label in new[] { "PropertyTitle", "PropertyDesc", "PropertyButtonText" }) SceneBuilder.List<MentalPropertySelect>(label, 3);
        SceneBuilder.List<MentalPropertySelect>("PropertyButtons", 4);
        SceneBuilder.Choices<MentalPropertySelect>("PropertyButtons", null, (m, i) => m.Select(i));
        SceneBuilder.Labels<MentalPropertySelect>(("State", "athlete.name"), ("CostView", "weekly.cost"));
        SceneBuilder.With<MentalProgress>(typeof(Ver2.AthleteBrief));
        foreach (var actor in new[] { "Athlete", "Coach" }) SceneBuilder.Field<MentalProgress>(actor, typeof(Animator));
        SceneBuilder.Field<MentalProgress>("Face", typeof(UnityEngine.UI.Image));
        SceneBuilder.Labels<MentalProgress>(("State", "athlete.name"));
        SceneBuilder.List<MentalProgress>("Pres", 3);
        SceneBuilder.List<MentalProgress>("Afters", 3);
        SceneBuilder.Value<MentalProgress>("EffectPos", new List<Vector2> { new Vector2(-20, 10), new Vector2(0, 20), new Vector2(20, 10) });
        SceneBuilder.Prefab<MentalProgress>("EffectPrefab", typeof(Ver2.MemberPropertySlot), typeof(CanvasGroup));
        // The home screen (InGameScene): the message dialog's buttons, and the windows the menu opens with their slots
        // and buttons (the menu itself is laid out in Home).
        // A button of the layout may take the selection (ButtonNode gives its buttons a FocusHandler).
        SceneBuilder.With<UnityEngine.UI.Button>(typeof(Syvovan.UI.FocusHandler));
        SceneBuilder.Button<Syvovan.UI.Modal>("YesLabel", m => m.Yes());
        SceneBuilder.Button<Syvovan.UI.Modal>("NoButton", m => m.No());
        SceneBuilder.List<Ver2.RecruitPopup>("Slots", 4);
        SceneBuilder.With<Ver2.RecruitSlot>(typeof(Syvovan.UI.UIElement), typeof(Ver2.AthleteBrief));
        foreach (var panel in new[] { "Try", "Progress", "Result" }) SceneBuilder.Field<Ver2.RecruitSlot>(panel, typeof(Syvovan.UI.UIElement));
        SceneBuilder.Field<Ver2.RecruitSlot>("TryProgress", typeof(UIHover));
        SceneBuilder.Button<Ver2.RecruitSlot>("Try", s => s.TryRecruit());
        SceneBuilder.Button<Ver2.RecruitSlot>("Progress", s => s.Cancel());
        SceneBuilder.Button<Ver2.RecruitSlot>("Result", s => s.Recruit(), s => s.Remove());
        SceneBuilder.Labels<Ver2.RecruitSlot>(("TryTerm", "recruit.term"), ("ProgressTerm", "recruit.remain"));
        SceneBuilder.Under<Ver2.RecruitSlot>("Try", "TryTerm", "TryTitle", "TryPage", "TryDesc", "TryCost", "TryWarn", "TryProgress");
        SceneBuilder.Under<Ver2.RecruitSlot>("Progress", "ProgressTerm", "ProgressTitle", "ProgressDesc");
        // The athlete card's parts show with the recruit found.
        SceneBuilder.Under<Ver2.RecruitSlot>("Result", "DoneCost", "Exp", "Prop", "Look", "Name", "Attack", "Defence", "AttackAdd", "DefenceAdd", "Fan", "Age", "AgeText", "StarContainer", "Condition");
        SceneBuilder.Labels<RecruitInfoPopup>(("Term", "recruit.term"));
        SceneBuilder.Prefab<Ver2.UpgradePopup>("SlotPrefab", typeof(Ver2.UpgradeSlot));
        SceneBuilder.With<Ver2.UpgradeSlot>(typeof(Syvovan.UI.UILayout), typeof(UIHover), typeof(UIFirstFocus));
        SceneBuilder.Click<Ver2.UpgradeSlot>(s => s.Click());
        SceneBuilder.Field<Ver2.UpgradePopup>("TabUpgradeButton", typeof(UnityEngine.UI.Button), typeof(UIHover));
        SceneBuilder.Button<Ver2.UpgradePopup>("TabUpgradeButton", p => p.GamingHouseUpgrade());
        SceneBuilder.Labels<Ver2.UpgradePopup>(("InfoWarn", "upgrade.need_pre"));
        SceneBuilder.List<Ver2.EquipList>("Slots", 4);
        SceneBuilder.List<Ver2.EquipList>("Makings", 3);
        SceneBuilder.List<Ver2.EquipList>("MaterialCounts", 4);
        SceneBuilder.Labels<Ver2.EquipList>(("MaterialCounts", "equip.material.count"));
        SceneBuilder.With<Ver2.EquipSlot>(typeof(UnityEngine.UI.Button), typeof(UIHover), typeof(UIFirstFocus));
        SceneBuilder.Index<Ver2.EquipList>("Makings", "Idx");
        SceneBuilder.List<Ver2.EquipMakingSlot>("Materials", 4);
        SceneBuilder.List<Ver2.EquipMakingSlot>("UsedCount", 4);
        SceneBuilder.Field<Ver2.EquipMakingSlot>("Try", typeof(UnityEngine.UI.Button), typeof(UIHover));
        SceneBuilder.Button<Ver2.EquipMakingSlot>("Try", s => s.Click());
        SceneBuilder.Labels<Ver2.EquipMakingSlot>(("RemainTime", "equip.making.remain"));
        // The weeks left and the gauge show while an item is made (Progress); they, the materials, their counts and the
        // button (its label in it) in a slot that is not locked (NormalState).
        SceneBuilder.Under<Ver2.EquipMakingSlot>("NormalState", "Progress", "Materials", "UsedCount", "Try");
        SceneBuilder.Under<Ver2.EquipMakingSlot>("Progress", "RemainTime", "GaugeBG", "Gauge");
        SceneBuilder.Under<Ver2.EquipMakingSlot>("Try", "TryLabel");
        SceneBuilder.Hidden<Ver2.EquipMakingSlot>("Try"); // shown by a waiting or done slot
        SceneBuilder.List<Ver2.EquipMakingPopup>("Slots", 4);
        SceneBuilder.List<Ver2.EquipMakingPopup>("UsedState", 4);
        SceneBuilder.List<Ver2.EquipMakingPopup>("MaterialCounts", 4);
        SceneBuilder.Index<Ver2.EquipMakingPopup>("Slots", "Type");
        SceneBuilder.Button<Ver2.MakingMaterialSlot>("Count", s => s.UpdateCount(1), s => s.UpdateCount(-1));
        SceneBuilder.Button<Ver2.EquipMakingPopup>("Cost", p => p.Apply());
        SceneBuilder.Labels<Ver2.EquipMakingPopup>(("Term", "equip.making.term"));
        SceneBuilder.Labels<Ver2.MakingMaterialSlot>(("State", "equip.making.owned"));
        SceneBuilder.Field<Ver2.EquipResultPopup>("CloseButton", typeof(UnityEngine.UI.Button), typeof(UIHover), typeof(UIFirstFocus));
        SceneBuilder.Button<Ver2.EquipResultPopup>("CloseButton", p => p.Close());
        SceneBuilder.Prefab<Ver2.ChangeEquipPopup>("SlotPrefab", typeof(Ver2.ChangeEquipSlot));
        SceneBuilder.Labels<Ver2.EquipResultPopup>(("Price", "equip.price"));
        SceneBuilder.Labels<Ver2.ChangeEquipPopup>(("EquipCond", "equip.cond"), ("ViewCond", "equip.cond"));
        SceneBuilder.With<Ver2.ChangeEquipSlot>(typeof(UnityEngine.UI.Button), typeof(UIHover), typeof(UIFirstFocus));
        SceneBuilder.Prefab<Ver2.ScrimListUI>("NewSlotPrefab", typeof(Ver2.ScrimNewSlot), typeof(UIFirstFocus));
        SceneBuilder.Click<Ver2.ScrimNewSlot>(s => s.Click());
        SceneBuilder.Prefab<Ver2.ScrimListUI>("SlotPrefab", typeof(Ver2.ScrimListSlot));
        SceneBuilder.Labels<Ver2.ScrimListUI>(("State", "simulation.remain"));
        SceneBuilder.Prefab<Ver2.ScrimListSlot>("ChampSlot", typeof(Ver2.MemberChampSlot));
        SceneBuilder.Field<Ver2.ScrimListSlot>("DetailButton", typeof(UnityEngine.UI.Button), typeof(UIHover));
        SceneBuilder.Button<Ver2.ScrimListSlot>("DetailButton", s => s.Click());
        SceneBuilder.Prefab<Ver2.ScrimUI>("SlotPrefab", typeof(Ver2.ScrimSlot), typeof(UIHover), typeof(UIFirstFocus));
        SceneBuilder.Click<Ver2.ScrimSlot>(s => s.OnSelect());
        SceneBuilder.List<Ver2.ScrimSlot>("OrderSprite", 4);
        SceneBuilder.List<Ver2.ScrimResultUI>("BlueSlots", 4);
        SceneBuilder.List<Ver2.ScrimResultUI>("RedSlots", 4);
        SceneBuilder.Field<Ver2.ScrimResultUI>("CloseButton", typeof(UnityEngine.UI.Button), typeof(UIHover), typeof(UIFirstFocus));
        SceneBuilder.Button<Ver2.ScrimResultUI>("CloseButton", p => p.Close());
        // The roster: a click on a member opens its detail (MemberSlot's own listener).
        SceneBuilder.Prefab<Ver2.MemberList>("HeaderPrefab", typeof(I18nLabel));
        SceneBuilder.Prefab<Ver2.MemberList>("MemberPrefab", typeof(Ver2.MemberSlot), typeof(UIFirstFocus));
        SceneBuilder.Labels<Ver2.MemberList>(("Count", "member.count"));
        SceneBuilder.With<Ver2.MemberSlot>(typeof(UnityEngine.UI.Button), typeof(UIHover));
        SceneBuilder.List<Ver2.MemberSlot>("Exps", 8);
        for (var i = 0; i < 8; i++) SceneBuilder.Field<Ver2.MemberSlot>("Exps" + i, typeof(Ver2.MemberChampSlot));
        SceneBuilder.List<Ver2.MemberSlot>("Stars", 5);
        SceneBuilder.With<Ver2.MemberDetail>(typeof(Ver2.AthleteBrief));
        SceneBuilder.Field<Ver2.MemberDetail>("FireButton", typeof(UnityEngine.UI.Button), typeof(UIHover));
        SceneBuilder.Button<Ver2.MemberDetail>("FireButton", d => d.Fire());
        SceneBuilder.Labels<Ver2.MemberDetail>(("SeasonValue", "member.season"));
        SceneBuilder.Labels<Ver2.AthleteBrief>(("Age", "member.age"));
        foreach (var label in new[] { "XLabelPrefab", "YLabelPrefab" }) SceneBuilder.Prefab<UILineGraph>(label, typeof(UnityEngine.UI.Text));
        foreach (var part in new[] { "PointPrefab", "LinePrefab" }) SceneBuilder.Prefab<UILineGraph>(part, typeof(UnityEngine.UI.Image));
        SceneBuilder.Button<Ver2.MemberNameChange>("Name", n => n.ChangeName());
        // The training plan: the shown athlete's card, each row's plus and minus (a champion's row on the card's
        // champion slot), the arrows of the category of "New", reset beside the points left.
        SceneBuilder.With<Ver2.TrainingPopup>(typeof(Ver2.AthleteBrief));
        SceneBuilder.Prefab<Ver2.TrainingPopup>("ExpSlot", typeof(Ver2.MemberChampSlot), typeof(Ver2.TrainingPointSlot));
        SceneBuilder.Button<Ver2.TrainingPointSlot>("Point", s => s.Plus(), s => s.Minus());
        SceneBuilder.Button<Ver2.TrainingPopup>("Category", p => p.PrevCategory(), p => p.NextCategory());
        SceneBuilder.Button<Ver2.TrainingPopup>("Remain", p => p.ResetPoint());
        // Standings: the league table, its leaders, the playoff bracket, each in its tab (LB/RB); the Worlds bracket.
        SceneBuilder.Under<Ver2.RankList>("RankTab", "Container");
        SceneBuilder.Button<Ver2.RankList>("RankTabButton", r => r.SetRank());
        SceneBuilder.Button<Ver2.RankList>("PlayoffTabButton", r => r.SetPlayoff());
        SceneBuilder.Button<Ver2.RankList>("PersonalTabButton", r => r.SetPersonal());
        SceneBuilder.Button<Ver2.WorldsList>("RankTabButton", r => r.SetRank());
        SceneBuilder.Button<Ver2.WorldsList>("PersonalTabButton", r => r.SetPersonal());
        SceneBuilder.Under<Ver2.RankList>("PersonalTab", "KillContainer", "AssistContainer");
        SceneBuilder.Under<Ver2.RankList>("PlayoffTab", "Playoff");
        SceneBuilder.Under<Ver2.WorldsList>("RankTab", "R16", "R8", "R4", "Final", "Line", "Desc");
        SceneBuilder.Under<Ver2.WorldsList>("PersonalTab", "KillContainer", "AssistContainer");
        SceneBuilder.Prefab<Ver2.RankList>("RankSlotPrefab", typeof(Ver2.LeagueRankSlot));
        SceneBuilder.Prefab<Ver2.RankList>("PersonalSlotPrefab", typeof(Ver2.PersonalRankSlot));
        SceneBuilder.Prefab<Ver2.WorldsList>("PersonalSlotPrefab", typeof(Ver2.PersonalRankSlot));
        SceneBuilder.Labels<Ver2.RankList>(("Header", "ranking.header"));
        SceneBuilder.Labels<Ver2.LeagueRankSlot>(("Record", "ranking.record"));
        SceneBuilder.Labels<Ver2.PlayoffList>(("Header", "ranking.playoff_header"));
        SceneBuilder.Labels<Ver2.WorldsList>(("Desc", "ranking.worlds_desc"));
        SceneBuilder.With<Ver2.PlayoffList>(typeof(Ver2.PlayoffView));
        SceneBuilder.List<Ver2.PlayoffView>("Slots", 4);
        SceneBuilder.List<Ver2.PlayoffView>("Dates", 4);
        SceneBuilder.Labels<Ver2.PlayoffView>(("Dates", "schedule.date"), ("Worlds", "league.worlds"));
        SceneBuilder.With<Ver2.PlayoffSlot>(typeof(Syvovan.UI.UILayout));
        foreach (var (round, count) in new[] { ("R16", 16), ("R8", 8), ("R4", 4), ("Final", 2) }) SceneBuilder.List<Ver2.WorldsList>(round, count);
        SceneBuilder.List<Ver2.ScheduleList>("Slots", 4);
        SceneBuilder.Labels<Ver2.ScheduleList>(("MonthLabel", "schedule.month_number"));
        // History and statistics: the two tabs (LB/RB), the sort headers of the champions' tables.
        SceneBuilder.List<Ver2.HistoryUI>("Tabs", 2);
        SceneBuilder.List<Ver2.HistoryUI>("TabBG", 2);
        SceneBuilder.List<Ver2.HistoryUI>("TabButtons", 2);
        SceneBuilder.Field<Ver2.HistoryUI>("Tabs0", typeof(HistoryPerfTab));
        SceneBuilder.Field<Ver2.HistoryUI>("Tabs1", typeof(HistoryDataTab));
        SceneBuilder.Hidden<Ver2.HistoryUI>("Tabs1"); // shown by RB (SetTab hides only the tab it leaves)
        SceneBuilder.Prefab<Ver2.HistoryUI>("PerfPrefab", typeof(Ver2.HistoryPerfSlot));
        SceneBuilder.Prefab<Ver2.HistoryUI>("StatPrefab", typeof(Ver2.HistoryStatSlot));
        SceneBuilder.Labels<Ver2.HistoryUI>(("Header", "history.header"), ("LeagueWin", "history.league_win"), ("LeagueSecond", "history.league_second"), ("WorldsWin", "history.worlds_win"),
            ("WorldsSecond", "history.worlds_second"), ("Total", "history.total"), ("WinStreak", "history.win_streak"), ("LoseStreak", "history.lose_streak"), ("MaxKill", "history.max_kill"));
        SceneBuilder.Labels<Ver2.HistoryPerfSlot>(("CompetitionName", "league.season"), ("BestKillValue", "ranking.personal.kill"), ("BestAssistValue", "ranking.personal.assist"));
        // Each tab's parts lie in it; a row's best killer and assister in the panels that show them.
        SceneBuilder.Under<Ver2.HistoryUI>("Tabs0", "PerfContainer", "LeagueWin", "LeagueSecond", "WorldsWinIcon", "WorldsWin", "WorldsSecondIcon", "WorldsSecond");
        SceneBuilder.Under<Ver2.HistoryUI>("Tabs1", "StatContainer", "Total", "WinStreak", "LoseStreak", "MaxKill", "StatHeader");
        SceneBuilder.Under<Ver2.HistoryPerfSlot>("BestKill", "BestKillLook", "BestKillName", "BestKillValue");
        SceneBuilder.Under<Ver2.HistoryPerfSlot>("BestAssist", "BestAssistLook", "BestAssistName", "BestAssistValue");
        SceneBuilder.List<Ver2.HistoryUI>("StatHeader", 6);
        SceneBuilder.List<Ver2.ChampStatPanel>("Header", 11);
        SceneBuilder.Index<Ver2.ChampStatPanel>("Header", "Category");
        SceneBuilder.Index<Ver2.HistoryUI>("StatHeader", "Category", new object[] { Ver2.ChampStatPanel.SortCategory.Name, Ver2.ChampStatPanel.SortCategory.WinRate,
            Ver2.ChampStatPanel.SortCategory.Pick, Ver2.ChampStatPanel.SortCategory.Win, Ver2.ChampStatPanel.SortCategory.Lose, Ver2.ChampStatPanel.SortCategory.Rate });
        SceneBuilder.Click<Ver2.ChampStatPanelHeader>(h => h.Click());
        SceneBuilder.Prefab<Ver2.ChampStatPanel>("ChampSlotPrefab", typeof(ChampStatSlot));
        // Champion info: a category tab a button; a click on a champion opens its detail.
        SceneBuilder.List<Ver2.ChampInfoUI>("TagButtons", 6);
        SceneBuilder.Prefab<Ver2.ChampInfoUI>("SlotPrefab", typeof(Ver2.ChampInfoSlot), typeof(UIHover), typeof(UIFirstFocus));
        SceneBuilder.Click<Ver2.ChampInfoSlot>(s => s.Click());
        SceneBuilder.Labels<Ver2.ChampDetailInfoUI>(("Header", "champion_info.detail.name"), ("StatDesc", "champion_info.detail.stat"), ("SeasonDesc", "champion_info.detail.season"),
            ("BanpickRate", "champion_info.detail.banpick_rate"), ("WinRate", "champion_info.detail.win_rate"));
        // Save: a slot's Action child saves (overwrites, or deletes after X; SaveSlot hides it on the autosave), Y a new
        // one; mail: a click on a header reads its news.
        SceneBuilder.Prefab<Ver2.SaveUI>("CategorySlotPrefab", typeof(I18nLabel));
        SceneBuilder.Field<Ver2.SaveSlot>("Action", typeof(UnityEngine.UI.Button), typeof(UIFirstFocus));
        SceneBuilder.Button<Ver2.SaveSlot>("Action", s => s.Click());
        SceneBuilder.Prefab<Ver2.MailBox>("HeaderPrefab", typeof(Ver2.MailHeader), typeof(UIHover), typeof(UIFirstFocus));
        SceneBuilder.Click<Ver2.MailHeader>(h => h.Click());
        SceneBuilder.Labels<Ver2.MailHeader>(("Date", "schedule.date"));
        SceneBuilder.Labels<Ver2.SaveUI>(("CategorySlotPrefab", "save.category"));
        SceneBuilder.Labels<Ver2.SaveSlot>(("LeagueName", "league.season"), ("State", "match.intro.team_info"), ("Playing", "save.play_time"));
        // The header: the next-day arrow, the award day's popup (the season result, skip it to the next day, or cancel),
        // the notifications (a panel that keeps showing when it loses the keys; its close button), the weekly button.
        SceneBuilder.With<Ver2.ProgressArrow>(typeof(Syvovan.UI.UIElement));
        SceneBuilder.Field<InGameManager>("NextPanel", typeof(Ver2.ProgressArrow));
        SceneBuilder.Field<InGameManager>("AwardPopup", typeof(AwardsModal));
        SceneBuilder.Labels<Ver2.MainHeader>(("Date", "schedule.date"), ("Competition", "league.season"));
        SceneBuilder.Under<Ver2.MainHeader>("CompetitionPanel", "Competition");
        SceneBuilder.Button<InGameManager>("AwardPopup", m => m.NextDay(), m => m.SkipAward(), m => m.AwardPopup.GetComponent<AwardsModal>().Cancel());
        SceneBuilder.With<Ver2.NotificationHandler>(typeof(CanvasGroup), typeof(Syvovan.UI.UIElement), typeof(Syvovan.UI.GridContainer), typeof(AlertPanel), typeof(ActiveWhenPop));
        SceneBuilder.Prefab<Ver2.NotificationHandler>("NotiPrefab", typeof(Ver2.NotificationSlot));
        SceneBuilder.Field<AlertPanel>("CloseButton", typeof(UnityEngine.UI.Button), typeof(UIHover));
        SceneBuilder.Button<AlertPanel>("CloseButton", a => a.Close());
        // The online league's waiting room (Home): the coaches, their names and chat bubbles; its computer's page, the
        // competition's table or bracket (LT/RT: the leaders); the league chat's lines.
        SceneBuilder.Prefab<WaitingRoom>("MyPrefab", "Scenes/WaitingCoach");
        SceneBuilder.Prefab<WaitingRoom>("OtherPrefab", "Scenes/WaitingCoachOther");
        SceneBuilder.Prefab<WaitingRoom>("NamePrefab", typeof(UnityEngine.UI.Text), typeof(WaitingRoomName));
        SceneBuilder.Prefab<WaitingRoom>("ChatPrefab", typeof(WaitingChatBubble));
        SceneBuilder.List<ComputerRankPage>("LeagueTeams", 10);
        SceneBuilder.List<ComputerRankPage>("Teams", 16);
        foreach (var (round, count) in new[] { ("Matches16", 8), ("Matches8", 4), ("Matches4", 2), ("Matches2", 1) }) SceneBuilder.List<ComputerRankPage>(round, count);
        SceneBuilder.Prefab<LeagueChat>("ChatPrefab", typeof(UnityEngine.UI.Text), typeof(LobbyChat));
        SceneBuilder.List<ImageNumberFont>("Digits", 10);
        // Parts of the home screen that no code opens yet (SoloRankUI.Init, AthleteStatPanel.Init have no caller): the
        // solo rank's champion grid and its dialogue box, an athlete's champion ranking.
        SceneBuilder.Prefab<SoloRankUI>("SlotPrefab", typeof(SoloRankSlot), typeof(UnityEngine.UI.Button));
        SceneBuilder.Labels<SoloRankUI>(("Header", "athlete.name"));
        SceneBuilder.Prefab<AthleteStatPanel>("ChampionRankPrefab", typeof(ChampStatSlot));
        // The member detail's traits, each with its description; the equipped item's mark grows in.
        SceneBuilder.Prefab<Ver2.MemberDetail>("PropSlot", typeof(Ver2.MemberPropertyDetailSlot));
        SceneBuilder.Field<Ver2.ChangeEquipSlot>("SelectedBG", typeof(ItemSlotHover));
        // The profile window: a page of logos (the first cell imports one), a page of hairs; a click on a cell picks it.
        SceneBuilder.List<ChangeProfilePopup>("Symbols", 10);
        SceneBuilder.List<ChangeProfilePopup>("Hairs", 5);
        SceneBuilder.With<NewGameSymbolSelector>(typeof(UIHover));
        SceneBuilder.With<NewGameHairSelector>(typeof(UIHover));
        // The test match scene's inspector lists: three a side (stats are the handler's own).
        SceneBuilder.List<TestMatchHandler>("BluePlayer", 3);
        SceneBuilder.List<TestMatchHandler>("RedPlayer", 3);
        SceneBuilder.Value<TestMatchHandler>("BlueChamp", new List<string> { "Swordman", "Archer", "Knight" });
        SceneBuilder.Value<TestMatchHandler>("RedChamp", new List<string> { "Vampire", "IceMage", "Ogre" });
        SceneBuilder.Empty<TestMatchHandler>("NewsHandler");
        // The lobby list and the rooms.
        SceneBuilder.Prefab<LobbyList>("RoomSlot", typeof(LobbyRoom), typeof(UIHover));
        SceneBuilder.Prefab<LobbyList>("SelectedInfoSlot", typeof(LobbyRoomInfo));
        SceneBuilder.Prefab<LobbyHandler>("InfoChatPrefab", typeof(I18nLabel), typeof(LobbyChat));
        SceneBuilder.Prefab<LobbyHandler>("SayChatPrefab", typeof(UnityEngine.UI.Text), typeof(LobbyChat));
        SceneBuilder.Field<LobbyHandler>("ReadyButton", typeof(UnityEngine.UI.Button), typeof(UIHover), typeof(Syvovan.UI.UIElement));
        // The rooms' buttons and what they call (their On Click in the scene): a setting's choices are buttons, the
        // arrows of a value are its label's Button (left) and Button1 (right).
        SceneBuilder.Button<LobbyHandler>("ReadyButton", l => l.ToggleReady());
        SceneBuilder.Button<LobbyHandler>("CloseButton", l => l.Leave());
        SceneBuilder.Field<SingleMatchLobby>("StartButton", typeof(UnityEngine.UI.Button));
        SceneBuilder.Field<LeagueLobby>("StartButton", typeof(UnityEngine.UI.Button));
        SceneBuilder.Button<SingleMatchLobby>("StartButton", l => l.Run());
        SceneBuilder.Button<LeagueLobby>("StartButton", l => l.Run());
        foreach (var choice in new[] { "Bo5Button", "AthleteDraftButton", "AthleteEqualButton", "ChampionUseTotalButton", "ChampionUseCustomButton", "ChampionBalanceBaseButton", "ChampionBalanceCustomButton" })
            SceneBuilder.Field<SingleMatchLobby>(choice, typeof(UnityEngine.UI.Button));
        SceneBuilder.Field<SingleMatchLobby>("Bo3Button", typeof(UnityEngine.UI.Button), typeof(UIFirstFocus)); // the room's first selection
        foreach (var choice in new[] { "PlayoffOn", "PlayoffOff", "ChampionUseTotalButton", "ChampionUseCustomButton", "ChampionBalanceBaseButton", "ChampionBalanceCustomButton" })
            SceneBuilder.Field<LeagueLobby>(choice, typeof(UnityEngine.UI.Button));
        SceneBuilder.Button<SingleMatchLobby>("Bo3Button", l => l.SetWinCondition("2"));
        SceneBuilder.Button<SingleMatchLobby>("Bo5Button", l => l.SetWinCondition("3"));
        SceneBuilder.Button<SingleMatchLobby>("AthleteDraftButton", l => l.SetAthleteType("Draft"));
        SceneBuilder.Button<SingleMatchLobby>("AthleteEqualButton", l => l.SetAthleteType("Equal"));
        SceneBuilder.Button<LeagueLobby>("PlayoffOn", l => l.SetPlayoff("On"));
        SceneBuilder.Button<LeagueLobby>("PlayoffOff", l => l.SetPlayoff("Off"));
        foreach (var (use, balance) in new[] { ("Total", "Base"), ("Custom", "Custom") })
        {
            SceneBuilder.Button<SingleMatchLobby>("ChampionUse" + use + "Button", l => l.SetChampionUse(use));
            SceneBuilder.Button<SingleMatchLobby>("ChampionBalance" + balance + "Button", l => l.SetChampionBalance(balance));
            SceneBuilder.Button<LeagueLobby>("ChampionUse" + use + "Button", l => l.SetChampionUse(use));
            SceneBuilder.Button<LeagueLobby>("ChampionBalance" + balance + "Button", l => l.SetChampionBalance(balance));
        }
        SceneBuilder.Button<SingleMatchLobby>("PlayerCountLabel", l => l.LeftPlayerCount(), l => l.RightPlayerCount());
        SceneBuilder.Button<SingleMatchLobby>("AthleteLevelLabel", l => l.LeftAthleteLevel(), l => l.RightAthleteLevel());
        SceneBuilder.Button<LeagueLobby>("PlayerCountLabel", l => l.LeftPlayerCount(), l => l.RightPlayerCount());
        SceneBuilder.Button<LeagueLobby>("Round", l => l.LeftRound(), l => l.RightRound());
        SceneBuilder.Prefab<LobbyTeamContainer>("TeamInfoPrefab", typeof(LobbyTeamInfo));
        SceneBuilder.Prefab<LobbyTeamContainer>("EmptyPrefab", typeof(LobbyTeamInfo), typeof(UnityEngine.UI.Button), typeof(UIHover));
        // A row's buttons (the code shows those of its member), the add-bot row itself; the room's buttons that open a
        // window or invite (their On Click, OnClicks).
        SceneBuilder.Button<LobbyTeamInfo>("", i => i.AddBot());
        SceneBuilder.Button<LobbyTeamInfo>("KickButton", i => i.KickMember());
        SceneBuilder.Button<LobbyTeamInfo>("ChangeButton", i => i.ChangeTeam());
        SceneBuilder.Button<LobbyTeamInfo>("InviteButton", i => i.Invite());
        foreach (var button in new[] { "KickButton", "ChangeButton", "InviteButton" })
        {
            SceneBuilder.Field<LobbyTeamInfo>(button, typeof(UnityEngine.UI.Button), typeof(UIHover));
            SceneBuilder.Hidden<LobbyTeamInfo>(button);
        }
        foreach (var button in new[] { "GuestChampionUseDetail", "GuestChampionBalanceDetail" }) SceneBuilder.Field<LobbyHandler>(button, typeof(UnityEngine.UI.Button), typeof(UIHover));
        SceneBuilder.Field<SingleMatchLobby>("InviteButton", typeof(UnityEngine.UI.Button), typeof(UIHover));
        SceneBuilder.Field<LeagueLobby>("DetailButton", typeof(UnityEngine.UI.Button), typeof(UIHover));
        // A new room's host sees its setting controls; a guest (everyone once the game has started) the rows that show
        // them. The athletes' settings of the type chosen: the draft's level or the equal athletes' stats.
        SceneBuilder.Under<LobbyHandler>("GuestContainer", "GuestChampionUse", "GuestChampionBalance", "GuestChampionUseDetail", "GuestChampionBalanceDetail");
        SceneBuilder.Under<LeagueLobby>("HostContainer", "PlayerCountLabel", "ChampionUseTotalButton", "ChampionUseCustomButton", "ChampionBalanceBaseButton",
            "ChampionBalanceCustomButton", "PlayoffOn", "PlayoffOff", "Round");
        SceneBuilder.Under<LeagueLobby>("GuestContainer", "GuestPlayoff", "GuestRound", "GuestPlayerCount");
        SceneBuilder.Under<SingleMatchLobby>("HostContainer", "Bo3Button", "Bo5Button", "PlayerCountLabel", "ChampionUseTotalButton", "ChampionUseCustomButton",
            "ChampionBalanceBaseButton", "ChampionBalanceCustomButton", "AthleteDraftButton", "AthleteEqualButton", "AthleteDraftInfo", "AthleteEqualInfo");
        SceneBuilder.Under<SingleMatchLobby>("GuestContainer", "GuestWinCondition", "GuestPlayerCount", "GuestAthlete", "GuestAthleteDraftInfo", "GuestAthleteEqualInfo");
        SceneBuilder.Under<SingleMatchLobby>("AthleteDraftInfo", "AthleteLevelLabel");
        SceneBuilder.Under<SingleMatchLobby>("AthleteEqualInfo", "AttackField", "DefenceField");
        SceneBuilder.Under<SingleMatchLobby>("GuestAthleteDraftInfo", "GuestAthleteLevelLabel");
        SceneBuilder.Under<SingleMatchLobby>("GuestAthleteEqualInfo", "GuestAthleteAttack", "GuestAthleteDefence");
        // A league setting as a guest sees it.
        SceneBuilder.Field<LeagueDetailOptions>("Guest", typeof(I18nLabel));
        // The league level and the start gold: a finished text (DetailGetOption, DetailStartGoldOption write it).
        SceneBuilder.Field<DetailGetOption>("Guest", typeof(UnityEngine.UI.Text));
        SceneBuilder.Field<DetailStartGoldOption>("Guest", typeof(UnityEngine.UI.Text));
        // The champion pool and balance windows: a click on a champion toggles or selects it.
        SceneBuilder.List<UsingChampPopup>("TagButtons", 6);
        SceneBuilder.List<BalanceChampPopup>("TagButtons", 6);
        SceneBuilder.Prefab<UsingChampPopup>("SlotPrefab", typeof(UsingChampSlot), typeof(UIHover));
        SceneBuilder.Prefab<BalanceChampPopup>("SlotPrefab", typeof(BalanceChampSlot), typeof(ViewChampStat), typeof(UIHover));
        SceneBuilder.Click<UsingChampSlot>(s => s.Select());
        SceneBuilder.Labels<UsingChampPopup>(("State", "multiplayer.1v1.champion_use.state"));
        SceneBuilder.Field<LeagueLobby>("GuestPlayoff", typeof(I18nLabel));
        SceneBuilder.Labels<LeagueLobby>(("Round", "multiplayer.league.round.value"), ("GuestRound", "multiplayer.league.round.value"));
        SceneBuilder.Click<BalanceChampSlot>(s => s.Select());
        SceneBuilder.Button<UsingChampPopup>("Buttons", p => p.Save(), p => p.Load());
        SceneBuilder.Button<BalanceChampPopup>("Buttons", p => p.Save(), p => p.Load());
        // Saved leagues: a click on a save hosts it; in its room a click on a team asks for it.
        SceneBuilder.Prefab<LoadMultiGameUI>("SlotPrefab", typeof(LoadMultiGameSlot));
        SceneBuilder.Click<LoadMultiGameSlot>(s => s.Click());
        SceneBuilder.Labels<LoadMultiGameSlot>(("Playing", "save.play_time"));
        SceneBuilder.Prefab<TeamSelectPopup>("SlotPrefab", typeof(TeamSelectSlot));
        SceneBuilder.Click<TeamSelectSlot>(s => s.ChangeTeam());
        // The 1-v-1 draft: a click on an athlete picks it.
        SceneBuilder.Prefab<DraftHandler>("SelectSlotPrefab", typeof(DraftSelectSlot), typeof(Ver2.AthleteBrief), typeof(PropertyViewer), typeof(UIHover));
        SceneBuilder.Prefab<DraftHandler>("SlotPrefab", typeof(DraftSlot), typeof(Ver2.AthleteBrief), typeof(PropertyViewer));
        SceneBuilder.Prefab<PropertyViewer>("PropSlot", typeof(Ver2.MemberPropertySlot));
        SceneBuilder.Field<DraftSlot>("Background", typeof(UnityEngine.UI.Image));
        SceneBuilder.Field<DraftSelectSlot>("Background", typeof(UnityEngine.UI.Image));
        SceneBuilder.List<DraftSlot>("BlueOrder", 6);
        SceneBuilder.List<DraftSlot>("RedOrder", 6);
        SceneBuilder.Click<DraftSelectSlot>(s => s.Select());
        foreach (var button in new[] { "ReadyButton", "InitButton", "RollbackButton" }) SceneBuilder.Field<DraftHandler>(button, typeof(UnityEngine.UI.Button), typeof(UIHover));
        SceneBuilder.Button<DraftHandler>("ReadyButton", d => d.Ready());
        SceneBuilder.Button<DraftHandler>("InitButton", d => d.InitSelect());
        SceneBuilder.Button<DraftHandler>("RollbackButton", d => d.RollbackSelect());
        SceneBuilder.Labels<DraftHandler>(("TimeLabel", "multiplayer.1v1.athlete.time"));
        EngineHost.Reset();
        Directory.CreateDirectory(save);
        EngineHost.Configure(Loader.Root, save);
        Config = Loader.LoadConfig();
        // The ban/pick bench's inspector values: every champion's patch, both sides' search depth, the traits.
        SceneBuilder.Value<BanPickTestHandler>("Patch", 99);
        SceneBuilder.Value<BanPickTestHandler>("BlueMonteK", 40);
        SceneBuilder.Value<BanPickTestHandler>("RedMonteK", 40);
        SceneBuilder.Value<BanPickTestHandler>("Property", Loader.Load<PropertyConfig>("Career/Property"));
        SceneBuilder.Value<MentalProgress>("Property", Config.PropertyTraining.Property);
        // The 1-v-1 room's athletes of each level (amateur ... worlds), for a draft.
        SceneBuilder.Value<SingleMatchLobby>("AthleteConfig", Enumerable.Range(1, 5).Select(i => Loader.Load<RecruitConfig>("Lobby/Athlete" + i)).ToList());
        SceneBuilder.Value<Ver2.UpgradePopup>("Upgrades", Config.Upgrades);
        // Scene-wide singletons the game's code finds by tag; they live across scenes.
        var i18n = new GameObject("I18n") { tag = "I18n" };
        i18n.SetActive(false);
        i18n.AddComponent<I18n>().Json = Loader.Load<TextAsset>("I18n.json");
        i18n.SetActive(true);
        UnityEngine.Object.DontDestroyOnLoad(i18n);
        var network = new GameObject("NetworkHandler") { tag = "NetworkHandler" };
        network.AddComponent<NetworkHandler>();
        UnityEngine.Object.DontDestroyOnLoad(network);
        // What the title leaves for the scenes after it, for a scene played directly: the ban/pick model.
        Banpick.ML.PredictionModel.SetRawData(Loader.Load<TextAsset>("Model2.bytes").bytes, Loader.Load<TextAsset>("Model3.bytes").bytes,
            Loader.Load<TextAsset>("Model4.bytes").bytes);
    }

    public static int Main(string[] args)
    {
        var scene = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "TitleScene";
        var save = Option(args, "save", Path.Combine(Directory.GetCurrentDirectory(), "save"));
        var program = new Program(save);
        // Steam (cloud copies of the saves, stats), kept beside the saves unless STEAM_DATA_DIR says otherwise.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STEAM_DATA_DIR")))
            Environment.SetEnvironmentVariable("STEAM_DATA_DIR", Path.Combine(save, "steam"));
        new GameObject("SteamworksHandler", typeof(GogGalaxyManager), typeof(SteamworksHandler));
        foreach (var a in args.Where(a => a.StartsWith("--") && a.Contains('=')))
            program.Options[a.Substring(2, a.IndexOf('=') - 2)] = a.Substring(a.IndexOf('=') + 1);
        var games = int.Parse(Option(args, "games", "1"));
        var frames = int.Parse(Option(args, "frames", "100000"));
        new Thread(program.ReadKeys) { IsBackground = true }.Start();
        program.Load(scene);
        // Runs until the frame budget is spent, or input has ended and the scene has done its part.
        for (var frame = 0; frame < frames; frame++)
        {
            program.Frame();
            var active = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            if (program.inputEnded && program.keys.IsEmpty && (active is not ("TitleScene" or "TestMatchHandler") || program.GamesShown >= games) && !program.Working()
                && program.idle++ > 600)
                break;
        }
        Console.WriteLine($"stopped after {Time.frameCount} frames in {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
        return 0;
    }

    static string Option(string[] args, string name, string fallback)
        => args.Where(a => a.StartsWith("--" + name + "=")).Select(a => a.Substring(name.Length + 3)).FirstOrDefault() ?? fallback;

    int idle;
    bool clicked;
    static readonly FieldInfo routines = typeof(EngineHost).GetField("coroutines", BindingFlags.Static | BindingFlags.NonPublic);
    static readonly FieldInfo owner = typeof(Coroutine).GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>After a click, whether the root is still at work on it (its coroutines); once done, the texts it shows.</summary>
    bool Working()
    {
        if (!clicked) return false;
        if (((IEnumerable<Coroutine>)routines.GetValue(null)).Any(c => owner.GetValue(c) == (object)RootComponent)) return true;
        foreach (var f in RootComponent.GetType().GetFields().Where(f => f.FieldType == typeof(UnityEngine.UI.Text)))
            Console.WriteLine(f.Name + ": " + ((UnityEngine.UI.Text)f.GetValue(RootComponent))?.text);
        clicked = false;
        return false;
    }
    bool wasPlaying;
    string held;
    int lastKey, loaded, busy;
    CanvasGroup focus;
    MatchPhase? phase; // none yet: a match's first phase prints too

    /// <summary>One engine frame: key messages, the frame itself, the title's demo score, scene loads.</summary>
    public void Frame()
    {
        var input = UnityEngine.Object.FindObjectOfType<InputHandler>();
        // A key is held for one frame, then released.
        if (held != null && input) input.SendMessage("On" + held, new InputValue(false), SendMessageOptions.DontRequireReceiver);
        held = null;
        // Keys come as a player types them: one at a time, once the scene has shown, and not while the screen is
        // busy (the focus stack locked by a progress bar, the focused window hidden by a fade; at most 10 s).
        if (!Busy()) busy = Time.frameCount;
        if (Time.frameCount - lastKey > 30 && Time.frameCount - loaded > 60 && (busy == Time.frameCount || Time.frameCount - busy > 600)
            && keys.TryDequeue(out var next) && input)
        {
            // "." is a pause: half a second without a key.
            if (next.Contains('.') && next != ".") Click(next);
            else if (next != ".")
            {
                Console.WriteLine("> " + next);
                if (next == "ESC") input.GetComponent<PlayerInput>().currentControlScheme = "Keyboard";
                else input.GetComponent<PlayerInput>().currentControlScheme = "Gamepad";
                input.SendMessage("On" + next, new InputValue(true), SendMessageOptions.DontRequireReceiver);
                // The engine's own key state too (Input.anyKey): the keyboard's Escape, else a pad button.
                Input.PressKey(next == "ESC" ? KeyCode.Escape : KeyCode.JoystickButton0);
                // The UI input module: A submits the selected button.
                var selected = EventSystem.current.currentSelectedGameObject;
                if (next == "A")
                    try
                    {
                        SceneBuilder.Submit(selected);
                    }
                    catch (Exception e)
                    {
                        // As the engine does with an On Click that throws: logged, and play goes on.
                        EngineHost.Exceptions.Add(e);
                        Debug.LogException(e);
                    }
                if (next is "Up" or "Down" or "Left" or "Right") InputHandler.Focused = SceneBuilder.Navigate(selected, next);
                held = next;
            }
            lastKey = Time.frameCount;
            idle = 0;
        }
        EngineHost.RunFrame();
        // A button of the scene that calls its root (a test bench's On Click), pressed once the scene has started.
        if (RootComponent && Options.Remove("click", out var click))
        {
            Console.WriteLine("click " + click);
            RootComponent.SendMessage(click);
            clicked = true;
        }
        ReportDemo();
        // The window that has the keys now (what the next key acts on).
        var top = Syvovan.UI.FocusStack.Top;
        // A message or a news shows its text (its key where the language has none).
        var said = top ? top.GetComponent<Syvovan.UI.Modal>()?.Text ?? top.GetComponent<Ver2.NewsPanel>()?.Title : null;
        if (top != focus && top) Console.WriteLine("focus " + top.name + (said ? ": " + (said.text is "" ? said.Key : said.text) : ""));
        focus = top;
        // The match's phases (ban/pick, ready, in match, end...) and the score of each set.
        if (RootComponent is MatchHandler match && match && match.Phase != phase)
        {
            Console.WriteLine("phase " + match.Phase + (match.Phase == MatchPhase.EndMatch ? $": Blue {match.BlueScore} - Red {match.RedScore}" : ""));
            phase = match.Phase;
        }
        var request = EngineHost.TakeSceneLoadRequest();
        if (request != null) Load(request);
        // Online, outside a set, frames wait on the other copy: a millisecond each.
        var active = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if ((NetworkHandler.Instance.InLobby || active == "RoomListScene") && active != "MatchScene") Thread.Sleep(1);
    }

    static readonly FieldInfo stack = typeof(Syvovan.UI.FocusStack).GetField("Instance", BindingFlags.Static | BindingFlags.NonPublic);
    static readonly FieldInfo locked = typeof(Syvovan.UI.FocusStack).GetField("Locked", BindingFlags.Instance | BindingFlags.NonPublic);

    bool Busy()
    {
        var top = Syvovan.UI.FocusStack.Top;
        var instance = (UnityEngine.Object)stack.GetValue(null);
        return (top && !top.gameObject.activeInHierarchy) || (instance && (bool)locked.GetValue(instance));
    }

    /// <summary>The title's demo match (or the test match): its score once the view has played it to the end.</summary>
    void ReportDemo()
    {
        if (RootComponent is TestMatchHandler test)
        {
            var played = (Game)typeof(MatchHandler).GetField("Game", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(test);
            if (GamesShown > 0 || played == null || !played.IsEnd || test.View.NowFrame < played.Frame) return;
            GamesShown++;
            Console.WriteLine($"test match: Blue {played.BlueScore} - Red {played.RedScore}, winner {(played.BlueScore > played.RedScore ? "Blue" : played.RedScore > played.BlueScore ? "Red" : "none")}");
            return;
        }
        if (!(RootComponent is TitleHandler)) return;
        var runner = UnityEngine.Object.FindObjectOfType<TitleGameRunner>();
        if (!runner) return;
        if (wasPlaying && !runner.IsPlay)
        {
            var game = (Game)typeof(GameView).GetField("Game", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(runner);
            GamesShown++;
            var winner = game.BlueScore > game.RedScore ? "Blue" : game.RedScore > game.BlueScore ? "Red" : "none";
            Console.WriteLine($"demo game {GamesShown}: Blue {game.BlueScore} - Red {game.RedScore}, winner {winner}");
        }
        wasPlaying = runner.IsPlay;
    }

    void ReadKeys()
    {
        string line;
        while ((line = Console.In.ReadLine()) != null)
            // Words, or a text in quotes (`LobbyChatInput.text="good game"`).
            foreach (System.Text.RegularExpressions.Match k in System.Text.RegularExpressions.Regex.Matches(line, "\\S*\"[^\"]*\"|\\S+")) keys.Enqueue(k.Value.Replace("\"", ""));
        inputEnded = true;
    }

    public void Press(string key) => keys.Enqueue(key);

    /// <summary>A button of the scene's layout (its On Click): Type.Method[=argument] calls the method of the scene's
    /// object of that type; Type.Field=text types the text into that text or input field.</summary>
    static void Click(string token)
    {
        Console.WriteLine("> " + token);
        var name = token.Split('=')[0];
        var argument = token.Contains('=') ? token.Substring(name.Length + 1) : null;
        var typeName = name.Substring(0, name.LastIndexOf('.'));
        var member = name.Substring(typeName.Length + 1);
        // The type by its full name, or by its name alone (Ver2.SaveUI as SaveUI).
        var type = typeof(Config).Assembly.GetType(typeName) ?? typeof(Config).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
        // The one in the focused window first, then the shown one; a closed window's own button opens it.
        var top = Syvovan.UI.FocusStack.Top;
        var target = type == null ? null : (Component)UnityEngine.Object.FindObjectsOfType(type, true).Cast<Component>()
            .OrderBy(o => !o.GetComponentsInParent<CanvasGroup>(true).Contains(top)).ThenBy(o => !o.gameObject.activeInHierarchy).ThenBy(o => Unpressed(o, member, argument)).FirstOrDefault();
        if (target == null)
        {
            Console.WriteLine("no " + typeName + " in the scene");
            return;
        }
        // A clicked button is the selected one; one that a player cannot press (hidden, not interactable) stays as it is.
        if (target.TryGetComponent<UnityEngine.UI.Selectable>(out var button))
        {
            if (Refused(button))
            {
                Console.WriteLine(typeName + " is not interactable");
                return;
            }
            InputHandler.Focused = target.gameObject;
        }
        else if (Unpressed(target, member, argument))
        {
            Console.WriteLine(typeName + "." + member + " is not interactable");
            return;
        }
        // The member of that object's component that has it (the named one first): a text field types, a text
        // property is set, a method is called.
        foreach (var c in target.GetComponents<Component>().OrderBy(c => c != target))
        {
            var field = c.GetType().GetField(member)?.GetValue(c);
            var property = c.GetType().GetProperty(member);
            var method = c.GetType().GetMethods().FirstOrDefault(m => m.Name == member && m.GetParameters().Length == (argument == null ? 0 : 1));
            // A text field that a player cannot reach refuses the text, as a button does.
            if ((field is UnityEngine.UI.Text || field is UnityEngine.UI.InputField) && Refused((Component)field))
                Console.WriteLine(typeName + "." + member + " is not interactable");
            else if (field is UnityEngine.UI.Text text) text.text = argument;
            else if (field is UnityEngine.UI.InputField input) input.text = argument;
            else if (property?.PropertyType == typeof(string) && property.CanWrite) property.SetValue(c, argument);
            else if (method != null)
                try
                {
                    method.Invoke(c, argument == null ? null : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType) });
                }
                catch (TargetInvocationException e)
                {
                    // As the engine does with an On Click that throws: logged, and play goes on.
                    EngineHost.Exceptions.Add(e.InnerException);
                    Debug.LogException(e.InnerException);
                }
            else continue;
            return;
        }
    }

    /// <summary>A word is a button's On Click: refused, too, when the buttons that call it cannot be pressed (a slot's
    /// hidden Action, a row that has no such button); of several objects, it goes to one whose button can be.</summary>
    static bool Unpressed(Component target, string member, string argument)
        => SceneBuilder.Calling(target, member, argument).ToList() is var callers && callers.Count > 0 && callers.All(b => !b || Refused(b));

    /// <summary>A control that a player cannot reach: hidden, or not interactable (itself or a group it lies in).</summary>
    static bool Refused(Component c) => !c.gameObject.activeInHierarchy
        || (c is UnityEngine.UI.Selectable s ? !s.IsInteractable() : c.GetComponentsInParent<CanvasGroup>().Any(g => !g.interactable));

    public bool KeysTaken => keys.IsEmpty;

    /// <summary>The match screen's panels that several others point at.</summary>
    static readonly Type[] MatchParts = { typeof(MatchResultPanel), typeof(MatchHeader), typeof(SwapHandler), typeof(TutorialHandler), typeof(LockerRoom), typeof(LockerRoomView), typeof(LockerRoomChat) };

    /// <summary>Brings up a scene: its root objects, built as the scene file lays them out.</summary>
    public void Load(string scene)
    {
        Console.WriteLine("scene " + scene);
        EngineHost.BeginScene(scene);
        loaded = Time.frameCount;
        var b = new SceneBuilder(Loader);
        var events = b.Root<EventSystem>("EventSystem");
        var input = b.Root("InputHandler", typeof(PlayerInput), typeof(InputHandler));
        input.tag = "InputHandler";
        var canvas = b.Root("Canvas", typeof(RectTransform), typeof(Canvas));
        canvas.tag = "Canvas";
        var stack = b.Root<Syvovan.UI.FocusStack>("FocusStack");
        b.Root<Camera>("Main Camera").tag = "MainCamera";
        b.Share(input.GetComponent<InputHandler>()).Share(events);
        switch (scene)
        {
        case "TitleScene":
            RootComponent = Title(b);
            break;
        case "InGameScene":
            b.Root<GameDataHandler>("GameDataHandler");
            // The weekly panel and its activity windows point at each other.
            b.Share(b.Window<WeeklyPanel>("WeeklyPanel")).Share(b.Window<StreamingAthleteSelect>("StreamingAthleteSelect"))
                .Share(b.Window<StreamingMissionSelect>("StreamingMissionSelect")).Share(b.Window<StreamingProgress>("StreamingProgress"))
                .Share(b.Window<SpecialAthleteSelect>("SpecialAthleteSelect")).Share(b.Window<SpecialTrainingSelect>("SpecialTrainingSelect"))
                .Share(b.Window<SpecialProgress>("SpecialProgress")).Share(b.Window<MentalAthleteSelect>("MentalAthleteSelect"))
                .Share(b.Window<MentalPropertySelect>("MentalPropertySelect")).Share(b.Window<MentalProgress>("MentalProgress"));
            RootComponent = b.Root<InGameManager>("InGameManager");
            Home(b, (InGameManager)RootComponent);
            break;
        case "MatchScene":
            b.Share(b.Root<GameDataHandler>("GameDataHandler"));
            // The match and its view point at each other, as do the panels that show them.
            b.Share(RootComponent = b.Root<MatchHandler>("MatchHandler")).Share(b.Root<GameView>("GameView")).One(MatchParts);
            // The pause, a spectator, and the panels that no code opens.
            b.Root<PauseHandler>("PauseHandler");
            b.Root("Audience", typeof(SpriteRenderer), typeof(Animator), typeof(Audience));
            foreach (var part in new[] { typeof(MatchIntroPanel), typeof(BanPickExp), typeof(MatchValueSlot), typeof(SquadChampion) }) b.Root(part.Name, part);
            b.Root("ChampionInfoUI").tag = "ChampionInfoUI"; // the champions' overlays (ChampionView.InfoUI) go here
            break;
        case "RoomListScene":
            // The lobby list, and the windows over it that host a new room or a saved league.
            RootComponent = b.Root<LobbyList>("LobbyList");
            b.Window<NewGameHostPanel>("NewGameHostPanel");
            b.Share(b.Window<LoadGameHostPanel>("LoadGameHostPanel")).Window<LoadMultiGameUI>("LoadMultiGameUI");
            break;
        case "SingleMatchLobbyScene":
        case "LeagueLobbyScene":
            b.Root<MatchFlowHandler>("MatchFlowHandler");
            b.Root("ChatInput", typeof(ConsoleInputField), typeof(LobbyChatInput));
            // The room, its team rows and its windows point at each other.
            var lobby = scene == "LeagueLobbyScene" ? typeof(LeagueLobby) : typeof(SingleMatchLobby);
            // The room is the focus stack's first group (the scene's list), so the arrows select its controls.
            b.Share(RootComponent = b.Root(lobby.Name, lobby, typeof(CanvasGroup), typeof(Syvovan.UI.UIElement)).GetComponent(lobby));
            stack.Groups.Add(RootComponent.GetComponent<CanvasGroup>());
            b.Share(b.Part(RootComponent.transform, "LobbyTeamContainer", typeof(LobbyTeamContainer)).GetComponent<LobbyTeamContainer>()); // its rows in the room's group
            b.Share(b.Window<UsingChampPopup>("UsingChampPopup")).Share(b.Window<BalanceChampPopup>("BalanceChampPopup")).Share(b.Window<TeamSelectPopup>("TeamSelectPopup"));
            if (lobby == typeof(LeagueLobby)) LeagueDetail(b);
            break;
        case "SingleMatchDraftScene":
            // The draft is the focus stack's first group, so the arrows reach its buttons.
            stack.Groups.Add((RootComponent = b.Root("DraftHandler", typeof(DraftHandler), typeof(CanvasGroup), typeof(Syvovan.UI.UIElement)).GetComponent<DraftHandler>()).GetComponent<CanvasGroup>());
            break;
        // The season result and the ending: src holds no view of either. The season result (ToNext ran before it
        // loaded) goes on at once to the next day's home screen; the ending holds the results board's confirm
        // (MatchRankBoard.Next), which SeeEnding, set before the ending, now sends to the day advance.
        case "SeasonResultScene":
            b.Root<GameDataHandler>("GameDataHandler");
            RootComponent = b.Root<ChangeScene>("ChangeScene");
            ((ChangeScene)RootComponent).SceneName = "InGameScene";
            break;
        case "EndingScene":
            b.Root<GameDataHandler>("GameDataHandler");
            RootComponent = b.Root<MatchRankBoard>("MatchRankBoard");
            break;
        case "TestMatchHandler":
            // The match scene with the sandbox match handler in the match handler's place.
            b.Root<GameDataHandler>("GameDataHandler");
            b.Share(RootComponent = b.Root<TestMatchHandler>("MatchHandler")).Share(b.Root<GameView>("GameView")).One(MatchParts);
            b.Root("ChampionInfoUI").tag = "ChampionInfoUI"; // the champions' overlays (ChampionView.InfoUI) go here
            break;
        default:
            var type = scene == "" ? null : typeof(Config).Assembly.GetType(scene);
            if (type == null)
            {
                Console.WriteLine("the start does not build " + scene);
                return;
            }
            RootComponent = b.Root(scene, type).GetComponent(type);
            break;
        }
        b.Activate(() => SetOptions(RootComponent));
        OnClicks(b);
        // The results panel's athletes are the match's own slots.
        if (RootComponent is MatchHandler handler) handler.ResultPanel.Athletes = handler.BlueAthletes.Concat(handler.RedAthletes).ToList();
    }

    /// <summary>The title: its menu's buttons and the windows they open, the settings (Menu) and credits (X) windows,
    /// the message dialog, the resolution manager and the sound, and the demo match behind it.</summary>
    static TitleHandler Title(SceneBuilder b)
    {
        var title = b.Root<TitleHandler>("TitleHandler");
        b.Root("AudioHandler", typeof(AudioHandler));
        b.Root<ResolutionManager>("ResolutionManager");
        b.Root("Version", typeof(UnityEngine.UI.Text), typeof(VersionText));
        b.Root("Modal", typeof(CanvasGroup), typeof(Syvovan.UI.UIElement), typeof(Syvovan.UI.Modal));
        // The new-game panels are shown from the start and take the keys once focused (their Open only focuses them).
        var newGame = NewGamePanel(b, "NewGamePanel");
        // New Game+: its options, then its own new-game panel.
        var plus = b.Window<NewGamePlusPanel>("NewGamePlusPanel");
        plus.Panel = NewGamePanel(b, "NewGamePlusGame");
        plus.Panel.Plus = plus;
        // A row's options, each with its caption's key.
        foreach (var (row, captions) in new[] { (typeof(NewGamePlusPlayerCount), new[] { "game_plus.start.two_title", "game_plus.start.three_title", "game_plus.start.four_title" }),
            (typeof(NewGamePlusDifficulty), new[] { "game_plus.difficulty.normal.title", "game_plus.difficulty.hard.title", "game_plus.difficulty.unfair.title" }),
            (typeof(NewGamePlusChampion), new[] { "game_plus.champion.classic.title", "game_plus.champion.random.title", "game_plus.champion.random_evenly.title", "game_plus.champion.total.title" }),
            (typeof(NewGamePlusIntensity), new[] { "game_plus.intensity.weak.title", "game_plus.intensity.normal.title", "game_plus.intensity.strong.title" }),
            (typeof(NewGamePlusTerm), new[] { "game_plus.term.rarely.title", "game_plus.term.normal.title", "game_plus.term.often.title" }),
            (typeof(NewGamePlusBanpick), new[] { "game_plus.time.empty.title", "game_plus.time.title", "game_plus.time.title", "game_plus.time.title" }) })
        {
            var options = (NewGamePlusOptions)b.Part(plus.transform, row.Name, row).GetComponent(row);
            options.Panel = plus;
            options.Container = b.Part(options.transform, "Container").transform;
            for (var i = 0; i < captions.Length; i++)
            {
                var option = b.Part(options.Container, "Option" + i, typeof(UnityEngine.UI.Button), typeof(UIHover));
                b.Part(option.transform, "Text", typeof(I18nLabel)).GetComponent<I18nLabel>().Key = captions[i];
                if (i == 0) option.AddComponent<UIFirstFocus>();
            }
        }
        var load = b.Window<Ver2.LoadUI>("LoadUI");
        // The multiplayer menu (the title's MultiButtons) and the profile window that it opens.
        var multi = b.Window<MultiplayerButtons>("MultiplayerButtons");
        title.MultiButtons = multi.GetComponent<CanvasGroup>();
        b.Share(multi).Window<ProfilePanel>("ProfilePanel");
        // The AI teams' names and logos: the list and the window that changes one; its name field shows in TeamName.
        var teams = b.Window<TeamListPopup>("TeamListPopup");
        var change = b.Window<ChangeTeamInfoPopup>("ChangeTeamInfoPopup");
        teams.Popup = change;
        change.TeamNameInput = b.Part(change.transform, "TeamNameInput", typeof(ConsoleInputField)).GetComponent<ConsoleInputField>();
        change.TeamName = change.TeamNameInput.textComponent;
        title.Credit = b.Window<Credit>("Credit");
        title.Setting = Settings(b);
        // The menu's buttons, New Game first (the pad's first focus); New Game+ shows once a save exists.
        var buttons = b.Root("Buttons", typeof(CanvasGroup), typeof(Syvovan.UI.UIElement));
        title.Buttons = multi.Buttons = buttons.GetComponent<CanvasGroup>();
        TitleButton(b, buttons, "NewGame", newGame.Open, typeof(UIFirstFocus));
        TitleButton(b, buttons, "NewGamePlus", plus.Open, typeof(NewGamePlusButton));
        TitleButton(b, buttons, "Load", load.Open);
        TitleButton(b, buttons, "Multiplayer", multi.Open);
        TitleButton(b, buttons, "TeamList", teams.Open);
        b.Root<TitleGameRunner>("GameView"); // the demo's view: effects find it by that name (GunnerUltEffect)
        return title;
    }

    /// <summary>A new-game panel: its group is interactable only while it is focused (FocusStack makes it so).</summary>
    static NewGamePanel NewGamePanel(SceneBuilder b, string name)
    {
        var panel = b.Root(name, typeof(CanvasGroup), typeof(Syvovan.UI.UIElement), typeof(NewGamePanel));
        panel.GetComponent<CanvasGroup>().interactable = false;
        return panel.GetComponent<NewGamePanel>();
    }

    static void TitleButton(SceneBuilder b, GameObject buttons, string name, UnityEngine.Events.UnityAction click, params Type[] more)
        => Button(b, buttons.transform, name, click, new[] { typeof(UnityEngine.UI.Extensions.NicerOutline), typeof(TitleButtonOutline), typeof(Ver2.TextResizer) }.Concat(more).ToArray());

    /// <summary>A button of the layout under parent whose On Click calls click.</summary>
    static GameObject Button(SceneBuilder b, Component parent, string name, UnityEngine.Events.UnityAction click, params Type[] more)
    {
        var go = b.Part(parent.transform, name, new[] { typeof(UnityEngine.UI.Button) }.Concat(more).ToArray());
        SceneBuilder.OnClick(go, click);
        return go;
    }

    /// <summary>The settings window: language, master and music volume (held arrows repeat), window size, full screen.</summary>
    static Ver2.PopupWindow Settings(SceneBuilder b)
    {
        var setting = b.Window<Ver2.PopupWindow>("Setting");
        var language = b.Part(setting.transform, "Language", typeof(LanguageButton)).GetComponent<LanguageButton>();
        Button(b, setting, "LanguageLeft", language.Left, typeof(UIFirstFocus));
        Button(b, setting, "LanguageRight", language.Right);
        foreach (var key in new[] { "MasterVolume", "BGMVolume" })
        {
            var audio = b.Part(setting.transform, key, typeof(AudioButton)).GetComponent<AudioButton>();
            audio.Key = key;
            audio.Slider = b.Part(audio.transform, "Slider", typeof(UnityEngine.UI.Slider)).GetComponent<UnityEngine.UI.Slider>();
            audio.Slider.maxValue = 100;
            audio.Slider.onValueChanged.AddListener(_ => audio.SetValue());
            foreach (var left in new[] { true, false })
            {
                var sound = b.Part(setting.transform, key + (left ? "Left" : "Right"), typeof(UnityEngine.UI.Button), typeof(SoundButton)).GetComponent<SoundButton>();
                sound.IsLeft = left;
                sound.Audio = audio;
            }
        }
        var resolution = b.Part(setting.transform, "Resolution", typeof(ResolutionOption)).GetComponent<ResolutionOption>();
        Button(b, setting, "ResolutionLeft", resolution.Left);
        Button(b, setting, "ResolutionRight", resolution.Right);
        var fullscreen = b.Part(setting.transform, "Fullscreen", typeof(UnityEngine.UI.Button), typeof(FullscreenButton)).GetComponent<FullscreenButton>();
        fullscreen.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(fullscreen.Toggle);
        return setting;
    }

    // The home screen's menu bar: a main button a group, each dropping down its submenu of buttons that open the
    // windows (the standings button picks between the league's and the Worlds' windows).
    static readonly (string, Type[])[] Menu =
    {
        ("Team", new[] { typeof(Ver2.MemberList), typeof(Ver2.TrainingPopup), typeof(Ver2.RecruitPopup), typeof(RecruitInfoPopup), typeof(Ver2.UpgradePopup), typeof(Ver2.EquipList), typeof(ChangeProfilePopup) }),
        ("League", new[] { typeof(Ver2.RankingButton), typeof(Ver2.ScheduleList), typeof(Ver2.ScrimListUI) }),
        ("Data", new[] { typeof(Ver2.HistoryUI), typeof(Ver2.ChampStatPanel), typeof(Ver2.ChampInfoUI) }),
        ("System", new[] { typeof(Ver2.MailBox), typeof(Ver2.SaveUI), typeof(SaveButton) }),
    };
    // The menu buttons' badges (a mark while the window has something to see; ActiveByDay: shown from that day of the
    // first season, the day its tutorial news comes, marked until opened).
    static readonly Dictionary<Type, Type[]> Badges = new Dictionary<Type, Type[]>
    {
        [typeof(Ver2.MailBox)] = new[] { typeof(Ver2.WarnNews) },
        [typeof(Ver2.TrainingPopup)] = new[] { typeof(Ver2.WarnManage) },
        [typeof(Ver2.RecruitPopup)] = new[] { typeof(WarnRecruit), typeof(Ver2.ActiveByDay) },
        [typeof(Ver2.EquipList)] = new[] { typeof(Ver2.WarnEquip), typeof(Ver2.ActiveByDay) },
        [typeof(Ver2.ScrimListUI)] = new[] { typeof(Ver2.ActiveByDay) },
        [typeof(Ver2.ChampStatPanel)] = new[] { typeof(Ver2.ActiveByDay) },
        [typeof(Ver2.HistoryUI)] = new[] { typeof(Ver2.ActiveByDay) },
        [typeof(Ver2.UpgradePopup)] = new[] { typeof(Ver2.ActiveByDay) },
    };
    static readonly Dictionary<Type, int> Days = new Dictionary<Type, int>
    {
        [typeof(Ver2.RecruitPopup)] = 2, [typeof(Ver2.EquipList)] = 3, [typeof(Ver2.ScrimListUI)] = 4, [typeof(Ver2.ChampStatPanel)] = 8,
        [typeof(Ver2.HistoryUI)] = 9, [typeof(Ver2.UpgradePopup)] = 10,
    };
    // Windows that other windows open.
    static readonly Type[] SubWindows =
    {
        typeof(Ver2.MemberDetail), typeof(Ver2.MemberNameChange), typeof(Ver2.ChangeEquipPopup), typeof(Ver2.EquipMakingPopup),
        typeof(Ver2.EquipResultPopup), typeof(Ver2.ScrimUI), typeof(Ver2.ScrimResultUI), typeof(Ver2.RankList), typeof(Ver2.PlayoffList),
        typeof(Ver2.WorldsList), typeof(Ver2.ChampDetailInfoUI),
    };

    /// <summary>The home screen as its scene file holds it: the message dialog, the menu bar over the house, and the
    /// windows the menu opens (closed until opened; one of each, which the others point at).</summary>
    static void Home(SceneBuilder b, InGameManager manager)
    {
        b.Root("Modal", typeof(CanvasGroup), typeof(Syvovan.UI.UIElement), typeof(Syvovan.UI.Modal));
        // The news panel: the day's news and the mails read again open in it.
        b.Share(b.Window<Ver2.NewsPanel>("NewsPanel"));
        var windows = new Dictionary<Type, Component>();
        foreach (var type in Menu.SelectMany(m => m.Item2).Concat(SubWindows).Where(t => typeof(Ver2.PopupWindow).IsAssignableFrom(t)))
        {
            b.Share(windows[type] = b.Window(type.Name, type));
        }
        var main = b.Root("Main", typeof(CanvasGroup), typeof(Syvovan.UI.UIElement)).transform;
        manager.Main = main.GetComponent<CanvasGroup>();
        manager.Training = windows[typeof(Ver2.TrainingPopup)].GetComponent<CanvasGroup>();
        foreach (var (name, items) in Menu)
        {
            var button = b.Part(main, name, typeof(UnityEngine.UI.Button), typeof(UIHover), typeof(Ver2.MainButton));
            var sub = b.Part(button.transform, "SubMenu", typeof(Syvovan.UI.UIElement), typeof(SubMenu));
            sub.tag = "SubMenu";
            button.GetComponent<Ver2.MainButton>().Sub = sub.GetComponent<SubMenu>();
            manager.FirstSelected ??= button;
            var subs = new List<GameObject>();
            foreach (var item in items)
            {
                var open = windows.TryGetValue(item, out var window);
                var entry = b.Part(sub.transform, item.Name, typeof(UnityEngine.UI.Button), typeof(UIHover), open ? typeof(Ver2.PopupOpenButton) : item);
                if (open) entry.GetComponent<Ver2.PopupOpenButton>().Window = (Ver2.PopupWindow)window;
                if (item.GetMethod("Click") is { } click) entry.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => click.Invoke(entry.GetComponent(item), null));
                if (sub.transform.childCount == 1) entry.AddComponent<UIFirstFocus>();
                // Its badges, each with its mark; the main button marks any of them.
                foreach (var badge in Badges.Where(d => d.Key == item).SelectMany(d => d.Value).Select(t => entry.AddComponent(t)))
                {
                    var warn = b.Part(entry.transform, "Warn");
                    badge.GetType().GetField("Warn").SetValue(badge, warn);
                    badge.GetType().GetField("TargetWindow")?.SetValue(badge, window.gameObject);
                    if (badge is Ver2.ActiveByDay shown) shown.Day = Days[item];
                    subs.Add(warn);
                }
                if (item == typeof(Ver2.SaveUI)) entry.AddComponent<SingleButton>();
            }
            var mark = button.AddComponent<Ver2.SubWarn>();
            mark.Warn = b.Part(button.transform, "Warn");
            mark.Subs = subs;
        }
        // The header over the house (the team's standing), hidden with the menu once the day ends; last in the menu
        // bar, the button that brings the notifications to the front.
        var header = b.Root("Header", typeof(Ver2.MainHeader)).GetComponent<Ver2.MainHeader>();
        manager.HeaderUIs = new List<GameObject> { header.gameObject };
        // The profile window renames the team and the coach on the header and in the house.
        var profile = (ChangeProfilePopup)windows[typeof(ChangeProfilePopup)];
        profile.HeaderLogo = header.TeamLogo = b.Part(header.transform, "TeamLogo", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>();
        profile.HeaderTeam = header.TeamName = b.Part(header.transform, "TeamName", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>();
        b.Share(manager);
        var alerts = b.Part(main, "Alerts", typeof(UnityEngine.UI.Button), typeof(UIHover), typeof(GroupPusher));
        alerts.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => alerts.GetComponent<GroupPusher>().PushObject(manager.NotificationHandler.gameObject));
        // The weekly activities' button (X), shown on the days that have them.
        var weekly = b.Part(main, "WeeklyButton", typeof(UnityEngine.UI.Button), typeof(UIHover), typeof(WeeklyButton));
        manager.WeeklyButton = weekly;
        // The online league's parts: the waiting room and its computer, how many players are ready, the chat (its
        // field is the one the home screen's keys wait on), the fade to the next scene. Offline they show nothing.
        b.Root<WaitingRoom>("WaitingRoom");
        var page = b.Root("Computer", typeof(CanvasGroup), typeof(Syvovan.UI.UIElement), typeof(ComputerRankPage)).GetComponent<ComputerRankPage>();
        b.Root<WaitingComputer>("WaitingComputer").Computer = page.GetComponent<CanvasGroup>();
        // Its two tabs' marks, each shown by its "Focused" child.
        page.TeamRankIndicator = b.Part(page.transform, "TeamRankIndicator", typeof(SelectIndicator)).GetComponent<SelectIndicator>();
        page.PersonalRankIndicator = b.Part(page.transform, "PersonalRankIndicator", typeof(SelectIndicator)).GetComponent<SelectIndicator>();
        foreach (var mark in new[] { page.TeamRankIndicator, page.PersonalRankIndicator }) b.Part(mark.transform, "Focused");
        var ready = b.Root("ReadyState", typeof(I18nLabel), typeof(ReadyState));
        ready.GetComponent<ReadyState>().WeeklyButton = weekly;
        ready.GetComponent<I18nLabel>().Key = "multiplayer.league.ready";
        var chat = b.Root("LeagueChat", typeof(UnityEngine.UI.ScrollRect), typeof(LeagueChat)).GetComponent<LeagueChat>();
        chat.ChatTransform = chat.GetComponent<UnityEngine.UI.ScrollRect>().content;
        manager.Chat = chat.ChatInput = b.Root<ConsoleInputField>("ChatInput");
        chat.ChatInput.onEndEdit.AddListener(_ => chat.OnEndEdit());
        b.Root<MultiSceneChanger>("MultiSceneChanger");
        b.Window<SoloRankUI>("SoloRankUI");
        // The dialogue box shows when a dialogue starts.
        var dialogue = b.Root<Chat>("Chat");
        (dialogue.Viewer = b.Part(dialogue.transform, "Viewer", typeof(ChatViewer))).SetActive(false);
        b.Window<AthleteStatPanel>("AthleteStatPanel");
        var ranking = main.GetComponentInChildren<Ver2.RankingButton>(true);
        ranking.Ranking = (Ver2.PopupWindow)windows[typeof(Ver2.RankList)];
        ranking.Worlds = (Ver2.PopupWindow)windows[typeof(Ver2.WorldsList)];
    }

    /// <summary>The league room's settings window (LeagueDetail): a row an option, the host's choices under the row's
    /// Container (its buttons, the league level's arrows, the start gold's field), the first one the default.</summary>
    static void LeagueDetail(SceneBuilder b)
    {
        var detail = b.Window<LeagueDetail>("LeagueDetail");
        b.Share(detail);
        var rows = new[] { (typeof(DetailChampionOption), 3, (int)ChampionPatchType.Random), (typeof(DetailExpandOption), 2, 1), (typeof(DetailGetOption), 2, 1),
            (typeof(DetailIntensityOption), 3, (int)PatchIntensity.Normal), (typeof(DetailStartGoldOption), 0, 500), (typeof(DetailTermOption), 4, (int)PatchTerm.Normal + 1) };
        foreach (var (type, choices, first) in rows)
        {
            var row = (LeagueDetailOptions)b.Part(detail.transform, type.Name, type).GetComponent(type);
            row.DefaultOption = first;
            row.Container = b.Part(row.transform, "Container").transform;
            for (var i = 0; i < choices; i++)
                b.Part(row.Container, "Choice" + i, new[] { typeof(UnityEngine.UI.Button), typeof(UIHover) }.Concat(i == 0 ? new[] { typeof(UIFirstFocus) } : new Type[0]).ToArray());
            if (row is DetailStartGoldOption gold) gold.Text = b.Part(row.Container, "Gold", typeof(ConsoleInputField)).GetComponent<ConsoleInputField>();
            if (!(row is DetailGetOption level)) continue;
            var arrows = row.Container.GetComponentsInChildren<UnityEngine.UI.Button>(true);
            arrows[0].onClick.AddListener(level.Left);
            arrows[1].onClick.AddListener(level.Right);
        }
    }

    /// <summary>The scene's buttons whose On Click calls another of its objects, once all are there: the weekly
    /// activities' button and each activity window's start (its last button); the saved league's start; a room's
    /// invite, its league settings, the guest's pool and balance buttons (the host's custom choices open them too);
    /// the rows after the room's controls.</summary>
    void OnClicks(SceneBuilder b)
    {
        T One<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>(true);
        if (RootComponent is InGameManager manager)
        {
            SceneBuilder.OnClick(manager.WeeklyButton, manager.WeeklyPanel.Open);
            foreach (var start in new UnityEngine.Events.UnityAction[] { One<StreamingMissionSelect>().StartStreaming, One<SpecialTrainingSelect>().StartTraining, One<MentalPropertySelect>().MentalStart })
                SceneBuilder.OnClick(b.Part(((Component)start.Target).transform, "StartButton", typeof(UnityEngine.UI.Button), typeof(UIHover)), start);
        }
        if (RootComponent is LobbyList) SceneBuilder.OnClick(One<LoadGameHostPanel>().StartButton.gameObject, One<LoadMultiGameUI>().Open);
        if (!(RootComponent is LobbyHandler room)) return;
        var (league, single, container) = (room as LeagueLobby, room as SingleMatchLobby, One<LobbyTeamContainer>());
        var (use, balance) = league ? (league.ChampionUseCustomButton, league.ChampionBalanceCustomButton) : (single.ChampionUseCustomButton, single.ChampionBalanceCustomButton);
        foreach (var (button, open) in new (GameObject, UnityEngine.Events.UnityAction)[] { (use.gameObject, room.UsingPopup.Open), (room.GuestChampionUseDetail, room.UsingPopup.Open),
            (balance.gameObject, room.BalancePopup.Open), (room.GuestChampionBalanceDetail, room.BalancePopup.Open),
            league ? (league.DetailButton, league.Detail.Open) : (single.InviteButton, container.InviteFriend) })
            SceneBuilder.OnClick(button, open);
        container.transform.SetAsLastSibling();
    }

    void SetOptions(Component root)
    {
        foreach (var (name, value) in Options)
        {
            var f = root.GetType().GetField(name);
            if (f == null) continue;
            f.SetValue(root, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value) : Convert.ChangeType(value, f.FieldType));
        }
    }
}
