/*
 * Drives the career's management screens through their own components, each test on a fresh
 * career. The constructor creates a new game in one slot file and keeps its store, its TodayData
 * and the player's team, ID 0. Each view is built in code with Make and Prefab, opened or fed a
 * news item the way the game does it, then driven through its click, select and confirm methods.
 * Checks read the store, CommonStore.Data and what was written to disk, read back through
 * SavedCommon or a second Store. RunTo moves the calendar on, playing the matches that fall due.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using SFB;
using Steamworks;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;
using Ver2;
using Xunit;

/// <summary>
/// Interviews, event and practice matches, scrims, achievements, settings and the profile, each from
/// the view, news or button the game starts it with.
/// </summary>
[Collection("Engine")]
public class ManagementBTests : EngineTest
{
    /// <summary>
    /// These are taken once, right after the new game is made. Tests that build a second Store from
    /// the slot file set Store.Global back to this one at their end, so the rest of the test still
    /// works on the same objects.
    /// </summary>
    readonly Store store;
    readonly TodayData today;
    readonly TeamInfo team;

    /// <summary>
    /// FocusStack is made before any view, so the views built later find it in the scene.
    /// </summary>
    public ManagementBTests()
    {
        Make<FocusStack>();
        // The slot file lives in the test folder. The later `new Store(config, "slot_mgmtb.tfm",
        // true)` calls read back what this career saved; the scrim and profile checks rely on
        // that.
        Store.Global = new Store(config, "slot_mgmtb.tfm", false);
        GameData.CreateNewGame(new TeamInfo { NameKey = "Mine", Symbol = 3 }, "Coach", 1, config, config.Hair);
        store = Store.Global;
        today = store.Get<TodayData>(0);
        team = store.Get<TeamInfo>(0);
        // The file dialog's answers are static. They are cleared here and again in Dispose, so
        // paths set by one test never answer another test's dialog.
        StandaloneFileBrowser.OpenPaths = null;
        StandaloneFileBrowser.SavePath = null;
    }

    public override void Dispose()
    {
        StandaloneFileBrowser.OpenPaths = null;
        StandaloneFileBrowser.SavePath = null;
        base.Dispose();
    }

    /// <summary>
    /// EngineHost.BuildPrefab calls the factory, and the closure captures the component it adds.
    /// The returned c is only set if BuildPrefab runs the factory before it returns. The
    /// RectTransform gives the prefab a UI transform. Callers pass `.gameObject` as the prefab, and
    /// the optional set callback fills its fields before it is returned.
    /// </summary>
    static T Prefab<T>(Action<T> set = null) where T : Component
    {
        T c = null;
        EngineHost.BuildPrefab(() =>
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            c = go.AddComponent<T>();
            set?.Invoke(c);
            return go;
        });
        return c;
    }

    /// <summary>
    /// Builds count separate components, for fields that hold a list, such as the four answer
    /// labels of InterviewAnswer or the four event buttons.
    /// </summary>
    static List<T> Many<T>(int count) where T : Component => Enumerable.Range(0, count).Select(_ => Make<T>()).ToList();

    /// <summary>A news view inside the news panel's layout, as NewsPanel opens it.</summary>
    static T NewsView<T>(Action<T> set) where T : NewsContents
    {
        // The layout carries a UIElement. The view is made as a child of the layout's transform,
        // so anything it looks up among its parents is there.
        var layout = Make<UILayout>(l => l.gameObject.AddComponent<UIElement>());
        return Make(set, layout.transform);
    }

    /// <summary>Advances to the given day; the player's matches are played by strength or simulated.</summary>
    void RunTo(int day, bool simulate = false)
    {
        // Each pass plays every schedule that is still unplayed, has both teams and is dated this
        // season on or before today, then moves one day on. So RunTo(3) called on day 2 plays day
        // 2's matches before the day becomes 3. Nothing happens if the day has already been
        // reached.
        while (today.Time.Day < day)
        {
            foreach (var m in store.Query<MatchSchedule>(s => !s.IsPlaying && s.BlueTeam != null && s.RedTeam != null
                         && s.Date.Season == today.Time.Season && s.Date.Day <= today.Time.Day))
                GameRunner.RunAutoSchedule(m, simulate, simulate && (m.BlueTeam == team || m.RedTeam == team) ? GamePlayType.Simulation : GamePlayType.Stat);
            TodayData.ToNext();
        }
    }

    /// <summary>
    /// Pixel (0,0) gets its red channel from shade, so shade 10 gives about 0.039 and shade 200
    /// about 0.784. Two calls with different shades give different PNG bytes, which lets the tests
    /// tell two imported logos apart. The bytes are read back from the file so they equal exactly
    /// what the file dialog hands the game.
    /// </summary>
    byte[] Png(string name, byte shade)
    {
        var texture = new Texture2D(2, 2);
        texture.SetPixel(0, 0, new Color(shade / 255f, 0, 0, 1));
        var path = Path.Combine(folder, name);
        File.WriteAllBytes(path, texture.EncodeToPNG());
        return File.ReadAllBytes(path);
    }

    /// <summary>
    /// Reads the "common" file the game wrote to the folder, not the in-memory CommonStore.Data.
    /// Asserting on this proves a change was saved to disk.
    /// </summary>
    static CommonStore SavedCommon(string folder) =>
        (CommonStore)new BinaryFormatter().Deserialize(new MemoryStream(File.ReadAllBytes(Path.Combine(folder, "common"))));

    [Fact]
    public void InterviewAnswerMovesConditionAndCountsForAchievements()
    {
        // The handler is added so the achievement counts reach SteamUserStats, which is checked at
        // the end.
        Make<GogGalaxyManager>().gameObject.AddComponent<SteamworksHandler>();
        // The list gives the four answers' types in order. Its first entry, 1, matches the
        // InterviewType every athlete gets on the next lines.
        today.AddInterview("win_streak", new List<int> { 1, 3, 2, 4 }, null);
        var news = today.News.OfType<InterviewNews>().Single();
        foreach (var a in team.Athletes) a.InterviewType = 1;
        // Conditions are captured by index before answering. Comparing them afterwards counts the
        // athletes the answer raised.
        var before = team.Athletes.Select(a => a.Condition).ToList();
        // The Steam stat outlives a single test, so only its growth from this value is checked.
        var ups = SteamUserStats.GetStatInt("LockerRoomUpCount");

        var view = NewsView<InterviewContents>(v =>
        {
            v.AskPrefab = Prefab<InterviewAsk>(a => { a.PreAsk = Make<I18nLabel>(); a.ReporterName = Make<I18nLabel>(); a.ReporterBelong = Make<I18nLabel>(); a.Ask = Make<I18nLabel>(); }).gameObject;
            v.AnswerPrefab = Prefab<InterviewAnswer>(a => a.Answers = Many<I18nLabel>(4)).gameObject;
            v.ResultPrefab = Prefab<InterviewResult>(r =>
            {
                r.Answer = Make<I18nLabel>();
                r.Positive = new GameObject("Positive");
                r.Negative = new GameObject("Negative");
                r.NoResponse = new GameObject("None");
                r.NoResponseSlot = Prefab<I18nLabel>().gameObject;
                r.ResponseSlot = Prefab<InterviewResponseSlot>(s =>
                {
                    s.Config = ScriptableObject.CreateInstance<UILayoutConfig>();
                    s.Config.Colors.Add(new UILayoutConfig.ColorEntry { Key = "RankWin" });
                    s.Config.Colors.Add(new UILayoutConfig.ColorEntry { Key = "WarnRed" });
                    s.Face = Make<MemberLook>(m =>
                    {
                        m.gameObject.AddComponent<Image>().sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
                        m.Hair = config.Hair;
                    });
                    s.Name = Make<I18nLabel>();
                    s.Answer = Make<I18nLabel>();
                }).gameObject;
            }).gameObject;
        });
        view.Init(news, false);
        Assert.Equal("Mine has won four in a row. What is the secret?", view.GetComponentInChildren<InterviewAsk>().Ask.text);
        Assert.Equal("Hard work.", view.GetComponentInChildren<InterviewAnswer>().Answers[0].text);

        // The first answer's type (1) is every athlete's type: 90% of them +30 condition.
        view.GetComponentInChildren<InterviewAnswer>().Answer(0);
        Assert.True(news.IsComplete);
        Assert.Empty(news.Negative);
        // Each positive reply must match exactly one athlete whose condition rose, and one
        // response slot under the result's Positive object.
        Assert.Equal(news.Positive.Count, team.Athletes.Count(a => a.Condition > before[team.Athletes.IndexOf(a)]));
        Assert.Equal(news.Positive.Count, view.GetComponentInChildren<InterviewResult>().Positive.GetComponentsInChildren<InterviewResponseSlot>().Length);
        Assert.All(news.Positive, r => Assert.InRange(r.Answer, 0, 1)); // one of the two positive replies
        // The same count goes to the career's EventData and to the Steam stat. The first starts at
        // zero in a new career; the second is compared with ups.
        Assert.Equal(news.Positive.Count, store.Get<EventData>(0).GetInt("Achievement/LockerRoomUpCount"));
        Assert.Equal(ups + news.Positive.Count, SteamUserStats.GetStatInt("LockerRoomUpCount"));
    }

    [Fact]
    public void SettingsAreKeptInPrefs()
    {
        // The label with key "common.close" shows the current language's text. It is how the test
        // sees that a language change reached labels it never touched directly.
        var language = Make<LanguageButton>(b => b.Option = Make<I18nLabel>());
        var label = Make<I18nLabel>(l => l.Key = "common.close");
        var volume = Make<AudioButton>(b => { b.Key = "MasterVolume"; b.Value = Make<Text>(); b.Slider = Make<Slider>(s => s.maxValue = 100); });
        // The listener forwards slider changes to SetValue, so moving the slider updates the
        // volume.
        volume.Slider.onValueChanged.AddListener(_ => volume.SetValue());
        // The resolution list runs from small to large. The option starts on 1920x1080, and Left
        // moves it one entry back, to 1600x900.
        var resolution = Make<ResolutionManager>(r => r.Resolutions = new List<Vector2Int> { new(1280, 720), new(1600, 900), new(1920, 1080) });
        var option = Make<ResolutionOption>(o => o.NowOption = Make<Text>());
        EngineHost.RunFrame();
        Assert.Equal("Close", label.text);
        Assert.Equal("1920x1080", option.NowOption.text);

        language.Left();
        volume.OnLeft();
        option.Left();
        var full = Screen.fullScreen;
        Make<FullscreenButton>(b => b.State = Make<I18nLabel>()).Toggle();
        EngineHost.RunFrame();

        Assert.Equal("Schließen", label.text); // every label was refreshed in the new language
        // The volume shows 49 after one step left, and AudioListener.volume reads 0.49. So the
        // slider's 0 to 100 range is divided by 100.
        Assert.Equal("49", volume.Value.text);
        Assert.Equal(0.49f, AudioListener.volume, 3);
        Assert.Equal("1600x900", option.NowOption.text);
        Assert.Equal((1600, 900, !full), (Screen.width, Screen.height, Screen.fullScreen));
        var prefs = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"));
        // The Replace turns compact `"Language":"de"` into the spaced form, so the check passes
        // whichever way the JSON was written.
        Assert.Contains("\"Language\": \"de\"", prefs.Replace("\":\"", "\": \""));

        // A new run (the prefs file is kept) starts from the kept choices.
        EngineHost.Reset();
        // The screen goes back to 1920x1080 before the new run. The check at 850 then shows that
        // ResolutionManager applied 1600x900 again from the prefs file.
        Screen.SetResolution(1920, 1080, full);
        Make<ResolutionManager>(r => r.Resolutions = new List<Vector2Int> { new(1280, 720), new(1600, 900), new(1920, 1080) });
        var again = Make<AudioButton>(b => { b.Key = "MasterVolume"; b.Value = Make<Text>(); b.Slider = Make<Slider>(s => s.maxValue = 100); });
        var lang = Make<LanguageButton>(b => b.Option = Make<I18nLabel>());
        EngineHost.RunFrame();
        Assert.Equal(49f, again.Slider.value);
        Assert.Equal("setting.lang_type.de", lang.Option.Key);
        Assert.Equal((1600, 900, !full), (Screen.width, Screen.height, Screen.fullScreen));
        // The screen size and master volume are global. They are set back so later tests start
        // from the defaults.
        Screen.SetResolution(1920, 1080, full);
        AudioListener.volume = 1f;
    }

    /// <summary>
    /// Four selector cells share the team logo config. Each gets the state objects it switches
    /// between: normal, selected, custom and the custom button.
    /// </summary>
    List<NewGameSymbolSelector> Symbols(int count) => Enumerable.Range(0, count).Select(_ => Make<NewGameSymbolSelector>(s =>
    {
        s.Logo = config.TeamLogo;
        s.Symbol = Make<Image>();
        s.Normal = new GameObject("Normal");
        s.Selected = new GameObject("Selected");
        s.IsCustom = new GameObject("IsCustom");
        s.CustomButton = new GameObject("Custom");
    })).ToList();

    [Fact]
    public void MultiplayerProfileWithAnImportedLogoIsSaved()
    {
        // CommonStore.Data is static and outlives a test, so the import counts are checked
        // relative to this number. The last line removes what the test added.
        var logos = CommonStore.Data.CustomLogos.Count;
        var panel = Make<ProfilePanel>(p =>
        {
            p.LogoConfig = config.TeamLogo;
            p.HairConfig = config.Hair;
            p.Logo = Make<TeamLogoImage>(l => { l.Config = config.TeamLogo; l.gameObject.AddComponent<Image>(); });
            // Every name must be a public field of ProfilePanel. GetField gives null for any other
            // name, and the setup then throws.
            foreach (var f in new[] { "LeftPage", "RightPage", "TeamName", "CoachName", "LeftHairPage", "RightHairPage" })
                typeof(ProfilePanel).GetField(f).SetValue(p, Make<Text>());
            p.Left = new GameObject(); p.Right = new GameObject(); p.RemoveSlot = new GameObject();
            p.LeftHairButton = new GameObject(); p.RightHairButton = new GameObject();
            p.HairImage = Make<Image>();
            p.Symbols = Symbols(4);
            p.Hairs = Enumerable.Range(0, 3).Select(_ => Make<NewGameHairSelector>(h => { h.Config = config.Hair; h.Hair = Make<Image>(); h.Normal = new GameObject(); h.Selected = new GameObject(); })).ToList();
            p.UpdateButton = Make<I18nLabel>();
            p.MultiButtons = Make<MultiplayerButtons>(m =>
            {
                m.HairConfig = config.Hair;
                m.NewProfile = new GameObject(); m.MultiButtons = new GameObject(); m.MultiplayProfile = new GameObject();
                m.SteamID = Make<Text>(); m.TeamName = Make<Text>(); m.CoachName = Make<Text>();
                m.CoachHair = Make<Image>(); m.TeamLogo = Make<Image>();
            });
            p.gameObject.AddComponent<CanvasGroup>();
            p.gameObject.AddComponent<UIElement>();
        });
        panel.Open();
        panel.UpdatePage();

        // The custom cell opens the file dialog; two PNGs are picked (and a file of another kind).
        var first = Png("first.png", 10);
        var second = Png("second.png", 200);
        // notes.txt is never created. Only the two PNGs are added, so the count grows by 2 and not
        // 3.
        StandaloneFileBrowser.OpenPaths = new[] { Path.Combine(folder, "first.png"), Path.Combine(folder, "second.png"), Path.Combine(folder, "notes.txt") };
        panel.Symbols[0].Select();
        Assert.Equal(logos + 2, CommonStore.Data.CustomLogos.Count);
        // Checking the saved file as well shows the imports were written at once, not only when
        // the profile is updated.
        Assert.Equal(logos + 2, SavedCommon(folder).CustomLogos.Count);

        // The cell after the custom button holds the newest import (-1).
        panel.Symbols[1].Select();
        // -1 marks a custom logo. The selected bytes are the second PNG, the newest import.
        Assert.Equal(-1, panel.Symbol);
        Assert.Equal(second, CommonStore.Data.TeamLogo.RawData);
        panel.Hairs[2].Select();
        panel.TeamName.text = "Net Team";
        panel.CoachName.text = "Net Coach";
        panel.UpdateProfile();

        var saved = SavedCommon(folder);
        // Hairs[2] gives CoachHair 2. IsInitProfile turns true once UpdateProfile has saved the
        // profile.
        Assert.Equal(("Net Team", "Net Coach", 2, true), (saved.TeamName, saved.CoachName, saved.CoachHair, saved.IsInitProfile));
        Assert.Equal(second, saved.TeamLogo.RawData);
        // The saved logo comes back as a 2-pixel-wide texture, matching the 2x2 PNG, so it was
        // decoded from the stored bytes.
        Assert.Equal(2, saved.TeamLogo.Logo.texture.width);
        Assert.Equal("Net Team", panel.MultiButtons.TeamName.text);

        // X removes the selected custom logo; the selection moves to the one left at its place.
        panel.RemoveCustomLogo();
        Assert.Equal(logos + 1, CommonStore.Data.CustomLogos.Count);
        // Removing the second import leaves the first at its place, and the selection moves to it.
        Assert.Equal(first, CommonStore.Data.TeamLogo.RawData);
        CommonStore.Data.CustomLogos.RemoveRange(logos, 1);
    }

    [Fact]
    public void AITeamNamesAndLogosGoThroughTfmtdFiles()
    {
        // With no AI team file loaded, the rival's name comes from the localization table by its
        // NameKey.
        CommonStore.Data.AITeamData = null;
        var rival = team.Participating.Teams.First(t => t.ID != 0);
        Assert.Equal(I18n.Info.Table.Get(rival.NameKey), rival.Name);

        var change = Make<ChangeTeamInfoPopup>(p =>
        {
            p.Config = config;
            p.LogoConfig = config.TeamLogo;
            p.Logo = Make<TeamLogoImage>(l => { l.Config = config.TeamLogo; l.gameObject.AddComponent<Image>(); });
            p.LeftPage = Make<Text>(); p.RightPage = Make<Text>();
            p.Left = new GameObject(); p.Right = new GameObject(); p.RemoveSlot = new GameObject();
            p.TeamName = Make<Text>();
            p.TeamNameInput = Make<ConsoleInputField>(i => i.textComponent = p.TeamName);
            p.PreLogo = Make<Image>(); p.PreName = Make<Text>();
            p.Symbols = Symbols(4);
            p.gameObject.AddComponent<CanvasGroup>();
        });
        var list = Make<TeamListPopup>(p =>
        {
            p.Config = config;
            p.Popup = change;
            p.Name = Make<Text>();
            // All five tier containers are the same transform, so the rival's slot is found under
            // Amateur whatever tier it plays in.
            p.Amateur = p.SemiPro = p.Pro2 = p.Pro1 = p.Worlds = new GameObject("Teams").transform;
            // One prefab serves as both the big and the small slot. Its logo and name are children
            // of the slot itself.
            p.BigPrefab = p.SmallPrefab = Prefab<TeamListSlot>(s => { s.Config = config; s.Logo = Make<Image>(null, s.transform); s.Name = Make<Text>(null, s.transform); }).gameObject;
            p.gameObject.AddComponent<CanvasGroup>();
        });
        list.Open();
        var slot = list.Amateur.GetComponentsInChildren<TeamListSlot>().First(s => s.Name.text == rival.Name);
        slot.Click();
        Assert.Equal(rival.Name, change.TeamName.text);

        // Renamed, with built-in logo 5.
        change.TeamNameInput.text = "Rivals";
        change.Select(5);
        change.Change();
        Assert.Equal("Rivals", rival.Name);
        // The saved AI team data is keyed by the rival's Symbol, not by its ID.
        Assert.Equal("Rivals", SavedCommon(folder).AITeamData.GetName(rival.Symbol));
        // The slot's name label only changes after a frame has run.
        EngineHost.RunFrame();
        Assert.Equal("Rivals", slot.Name.text);

        // The save writes custom.tfmtd into this folder. The base name "custom" becomes
        // AITeamData.Name after loading, as checked at 977.
        StandaloneFileBrowser.SavePath = folder;
        list.Save();
        var file = Path.Combine(folder, "custom.tfmtd");
        Assert.True(File.Exists(file));

        // Init puts the names back to the localization table, so the next load is what brings
        // "Rivals" back.
        list.Init();
        Assert.Equal(I18n.Info.Table.Get(rival.NameKey), rival.Name);
        StandaloneFileBrowser.OpenPaths = new[] { file };
        list.Load();
        Assert.Equal(("Rivals", "custom"), (rival.Name, CommonStore.Data.AITeamData.Name));
        // A built-in logo chosen in the popup is stored as the PNG bytes of that built-in sprite.
        Assert.Equal(config.TeamLogo.Symbol[5].texture.EncodeToPNG(), CommonStore.Data.AITeamData.GetData(rival.Symbol).Logo.RawData);

        // A file of other types (a career save under the team file's name) is refused before they are built.
        File.Copy(Path.Combine(folder, "slot_mgmtb.tfm"), Path.Combine(folder, "career.tfmtd"));
        StandaloneFileBrowser.OpenPaths = new[] { Path.Combine(folder, "career.tfmtd") };
        Assert.Throws<System.Runtime.Serialization.SerializationException>(list.Load);
        // The refused load leaves the previously loaded "custom" data in place. The line after
        // clears it for the other tests.
        Assert.Equal("custom", CommonStore.Data.AITeamData.Name);
        CommonStore.Data.AITeamData = null;
    }

    [Fact]
    public void ProfileChangesInsideTheSave()
    {
        // The shade 90 image becomes the newest custom logo, the one that Symbols[1] selects
        // below.
        CommonStore.Data.CustomLogos.Add(new CustomLogoData(Png("mine.png", 90)));
        var coach = Make<GamingHouseAthlete>(c =>
        {
            c.IsCoach = true;
            c.gameObject.AddComponent<SpriteRenderer>().material = new Material((Shader)null);
            c.gameObject.AddComponent<CoachHairMover>().Hair = config.Hair;
            c.NamePrefab = Prefab<MemberName>(n => n.gameObject.AddComponent<Text>()).gameObject;
        });
        Make<Canvas>().tag = "Canvas";
        var game = new GameObject("InGameManager");
        // The object is inactive when its components are added, so Unity gives them no Awake or
        // Start. Only the fields set here, the house and its coach, are used by the popup.
        game.SetActive(false);
        game.AddComponent<InGameManager>().House = game.AddComponent<GamingHouse>();
        game.GetComponent<GamingHouse>().Coach = coach;

        var popup = Make<ChangeProfilePopup>(p =>
        {
            p.Config = config;
            p.LogoConfig = config.TeamLogo;
            p.HairConfig = config.Hair;
            p.Logo = Make<TeamLogoImage>(l => { l.Config = config.TeamLogo; l.gameObject.AddComponent<Image>(); });
            // These names must be public fields of ChangeProfilePopup. Text fields and Image
            // fields get separate loops, since SetValue needs a value of the field's own type.
            foreach (var f in new[] { "LeftPage", "RightPage", "TeamName", "PreName", "PreCoach", "CoachName", "LeftHairPage", "RightHairPage", "HeaderTeam" })
                typeof(ChangeProfilePopup).GetField(f).SetValue(p, Make<Text>());
            foreach (var f in new[] { "PreLogo", "PreHair", "HairImage", "HeaderLogo" })
                typeof(ChangeProfilePopup).GetField(f).SetValue(p, Make<Image>());
            p.Left = new GameObject(); p.Right = new GameObject(); p.RemoveSlot = new GameObject();
            p.LeftHairButton = new GameObject(); p.RightHairButton = new GameObject();
            p.Symbols = Symbols(4);
            p.Hairs = Enumerable.Range(0, 3).Select(_ => Make<NewGameHairSelector>(h => { h.Config = config.Hair; h.Hair = Make<Image>(); h.Normal = new GameObject(); h.Selected = new GameObject(); })).ToList();
            p.InGameManager = game.GetComponent<InGameManager>();
            p.gameObject.AddComponent<CanvasGroup>();
        });
        popup.Open();
        Assert.Equal("Mine", popup.PreName.text);

        popup.Symbols[1].Select(); // the newest custom logo
        popup.Hairs[2].Select();
        popup.TeamName.text = "Renamed";
        popup.CoachName.text = "New Coach";
        popup.Change();

        // Picking a custom logo stores -1 as the team's Symbol, and keeps the logo's bytes on the
        // team itself (next line).
        Assert.Equal(("Renamed", -1, 2), (team.Name, team.Symbol, team.Hair));
        Assert.Equal(CommonStore.Data.CustomLogos.Last().RawData, team.CustomLogo.RawData);
        Assert.Equal(("New Coach", 2), (today.CoachName, today.CoachHair));
        Assert.Equal("Renamed", popup.HeaderTeam.text);
        // The coach's name label in the gaming house follows the new coach name.
        Assert.Equal("New Coach", UnityEngine.Object.FindObjectOfType<MemberName>().GetComponent<Text>().text);
        // Kept by the save.
        store.SaveFile();
        var loaded = new Store(config, "slot_mgmtb.tfm", true);
        Assert.Equal(("Renamed", "New Coach"), (loaded.Get<TeamInfo>(0).Name, loaded.Get<TodayData>(0).CoachName));
        // This restores the career store and removes the logo the test added, so the shared state
        // matches the other tests.
        Store.Global = store;
        CommonStore.Data.CustomLogos.RemoveAt(CommonStore.Data.CustomLogos.Count - 1);
    }

    [Fact]
    public void PracticeMatchOfTheFirstSeasonIsPlayedAgainstTheChosenTeam()
    {
        // Running to day 2 produces exactly one PracticeNews, the first season's practice offer.
        RunTo(2);
        var news = today.News.OfType<PracticeNews>().Single();
        var view = NewsView<PracticeNewsContents>(v =>
        {
            v.Config = config;
            v.Desc = Make<I18nLabel>();
            v.Result = Make<I18nLabel>();
            v.Confirm = Make<Button>().gameObject;
            v.View = new GameObject("List").transform;
            v.ListPanel = new GameObject("Panel");
            v.TeamSlot = Prefab<PracticeNewsSlot>(s =>
            {
                s.Logo = Make<Image>(null, s.transform);
                s.Name = Make<Text>(null, s.transform);
                s.Attack = Make<Text>(null, s.transform);
                s.Defence = Make<Text>(null, s.transform);
                s.Selected = new GameObject("Selected");
                s.Selected.transform.SetParent(s.transform, false);
            }).gameObject;
        });
        view.Init(news, false);
        var slots = view.View.GetComponentsInChildren<PracticeNewsSlot>();
        Assert.Equal(news.Teams.Count, slots.Length);
        // Confirm stays disabled until a team has been clicked.
        Assert.False(view.Confirm.GetComponent<Button>().interactable);

        slots[1].Click();
        view.ConfirmNews();
        // Slots are built in the order of news.Teams, so slot 1 chooses Teams[1].
        var chosen = news.Teams[1];
        Assert.True(news.IsComplete);
        Assert.Same(chosen, news.Selected);
        // The practice match is scheduled on day 2 of this season, with the chosen team as blue.
        var match = store.QuerySingle<MatchSchedule>(s => s.Date.Day == 2 && s.Date.Season == today.Time.Season);
        Assert.Same(chosen, match.BlueTeam);

        // The day's practice match is played; it counts in no competition.
        RunTo(3);
        Assert.True(match.IsPlaying);
        Assert.Null(match.Competition);
        // No competition result records a win or a loss, so the practice match counted nowhere.
        Assert.All(team.Participating.MatchResults, r => Assert.Equal(0, r.Win + r.Lose));
    }

    [Fact]
    public void EventMatchOfferSchedulesFiveEventMatches()
    {
        // The first season's league is not the top one: on the Worlds week the player is offered event matches.
        RunTo(35);
        var news = today.News.OfType<EventMatchRequestNews>().Single();
        var view = NewsView<EventMatchRequestNewsView>(v =>
        {
            v.Container = new GameObject("Container");
            v.AfterDesc = Make<Text>();
            v.Selected = Make<I18nLabel>();
            v.Buttons = Many<Text>(4);
        });
        view.Init(news, false);
        var players = today.PlayerCount;
        // The season's Tournament is its worlds. The event opponents must come from the player's
        // own league and not from its teams.
        var worlds = store.QuerySingle<Competition>(c => c is Tournament && c.Season == today.Time.Season);

        // Option 1 picks news.Matches[1], and every scheduled match refers back to it.
        view.OnSelect(1);
        Assert.True(news.IsComplete);
        Assert.False(view.Container.activeSelf);
        var matches = store.Query<MatchSchedule>(m => m.EventMatch != null);
        Assert.Equal(5, matches.Count);
        Assert.All(matches, m =>
        {
            Assert.Same(news.Matches[1], m.EventMatch);
            Assert.Equal(players, m.PlayerCount);
            var other = m.BlueTeam.ID == 0 ? m.RedTeam : m.BlueTeam;
            Assert.Contains(other, team.Participating.Teams);
            Assert.DoesNotContain(other, worlds.Teams);
            // Each event match falls on a day the calendar marks as a league day.
            Assert.Equal((int)DayType.League, today.Days[m.Date.Day]);
        });
        // The offer is answered on day 35, so the five matches fall on days 36 to 40.
        Assert.Equal(Enumerable.Range(today.Time.Day + 1, 5), matches.Select(m => m.Date.Day));
        // A RosterNews is added along with the schedule.
        Assert.Contains(today.News, n => n is RosterNews);
        // The day after the fifth skips the LastDay (41) and is kept as the event's end.
        Assert.Equal(42, today.EventLast);
        Assert.Equal((int)DayType.Scrim, today.Days[42]);

        RunTo(42);
        Assert.All(matches, m => Assert.True(m.IsPlaying));
        // From EventLast on the squads grow by one; a team that has not won its league is offered more event matches first.
        Assert.Equal(team.Participating.Winner != team ? (48, players) : (42, players + 1), (today.EventLast, today.PlayerCount));
    }

    [Fact]
    public void AchievementStatsOfPlayedMatchesAreKeptByTheSteamStandIn()
    {
        // The handler makes the game's stat updates reach SteamUserStats.
        Make<GogGalaxyManager>().gameObject.AddComponent<SteamworksHandler>();
        int Stat(string name) => SteamUserStats.GetStatInt(name);
        // These stats persist between runs, so each check compares growth from these starting
        // values.
        var (kills, wins, recruits) = (Stat("TotalKillCounts"), Stat("TotalLeagueWinCount"), Stat("TotalRecruitCount"));

        today.TryRecruit(0);
        // The run stops on day one plus the first recruit entry's Term, and Recruit(0) follows the
        // TryRecruit made on day 0.
        RunTo(1 + config.Recruits[0].Term);
        today.Recruit(0);
        // With simulate on, the player's matches are simulated up to day 9.
        RunTo(9, true);

        var games = store.Query<GameStat>(g => g.BlueTeamID == 0 || g.RedTeamID == 0);
        // Kills are the player's side of each of its games: BlueScore when it played blue,
        // RedScore when it played red.
        var myKills = games.Sum(g => g.BlueTeamID == 0 ? g.BlueScore : g.RedScore);
        // Only played matches in a competition that the player won count as league wins. Practice
        // and event matches have no competition, so they are left out.
        var won = store.Query<MatchSchedule>(m => m.IsPlaying && m.Competition != null && (m.BlueTeam == team || m.RedTeam == team)
            && m.Winner == team).Count;
        Assert.NotEmpty(games);
        Assert.Equal(myKills, store.Get<EventData>(0).GetInt("Achievement/Kill"));
        Assert.Equal(kills + myKills, Stat("TotalKillCounts"));
        Assert.Equal(wins + won, Stat("TotalLeagueWinCount"));
        Assert.Equal(recruits + 1, Stat("TotalRecruitCount"));

        var root = Environment.GetEnvironmentVariable("STEAM_DATA_DIR");
        // The stats file sits in the folder named by STEAM_DATA_DIR, or in a fixed subfolder of
        // the temp path when the variable is empty. Under it comes a folder named by the SteamId,
        // then stats.json.
        var file = Path.Combine(string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "steam-standin") : root,
            SteamClient.SteamId.Value.ToString(), "stats.json");
        Assert.Contains($"\"TotalKillCounts\":{kills + myKills}", File.ReadAllText(file));
    }

    [Fact]
    public void ScrimIsSimulatedAndItsStatSaved()
    {
        // The scene's champion view prefabs (their sprite is the portrait).
        foreach (var c in config.Game.Champions)
            config.ViewInfo.Add(new EntityViewInfo { Name = c.Name, ViewPrefab = EngineHost.NewPrefab(c.Name, typeof(SpriteRenderer)) });
        var layout = ScriptableObject.CreateInstance<UILayoutConfig>();
        // Only these color and sprite keys are registered, and the result and pick screens look
        // them up by key.
        foreach (var key in new[] { "RankWin", "BlueTeamLight", "RedTeamLight" })
            layout.Colors.Add(new UILayoutConfig.ColorEntry { Key = key, Value = Color.white });
        foreach (var key in new[] { "ScrimSelectBG", "ScrimSelectBlueBG", "ScrimSelectRedBG" })
            layout.Sprites.Add(new UILayoutConfig.SpriteEntry { Key = key, Value = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) });
        // Two result slots per side match the two champions each side picks.
        List<ScrimResultSlot> Slots() => Enumerable.Range(0, 2).Select(_ => Make<ScrimResultSlot>(r =>
        {
            r.Config = config;
            r.Face = Make<Image>();
            r.Name = Make<I18nLabel>();
            r.DealLabel = Make<Text>(); r.TankLabel = Make<Text>(); r.HealLabel = Make<Text>();
            r.KillLabel = Make<Text>(); r.DeathLabel = Make<Text>(); r.AssistLabel = Make<Text>();
        })).ToList();
        var result = Make<ScrimResultUI>(r =>
        {
            r.Config = config;
            r.LayoutConfig = layout;
            r.Score = Make<Text>();
            r.CloseButton = new GameObject("Close");
            r.BlueSlots = Slots();
            r.RedSlots = Slots();
            r.ProgressDesc = new GameObject("Progress");
            r.Gauge = new GameObject("Gauge");
            r.Bar = Make<RectTransform>();
            r.gameObject.AddComponent<CanvasGroup>();
            r.gameObject.AddComponent<UIElement>();
        });
        var picks = Make<ScrimUI>(u =>
        {
            u.Config = config;
            u.Input = Make<InputHandler>();
            u.ResultUI = result;
            u.View = Make<UIList>(l => l.GetComponent<ScrollRect>().content = Make<RectTransform>(null, l.transform));
            u.SlotPrefab = Prefab<ScrimSlot>(s =>
            {
                s.Config = config;
                s.Layout = layout;
                s.Background = Make<Image>(null, s.transform);
                s.Hover = Make<Image>(null, s.transform);
                s.Hover.material = new Material((Shader)null);
                s.Face = Make<Image>(null, s.transform);
                s.Name = Make<I18nLabel>(null, s.transform);
                s.Category = Make<I18nLabel>(null, s.transform);
                s.Order = Make<Image>(null, s.transform);
                s.OrderSprite = new List<Sprite> { null, null };
            }).gameObject;
            u.InfoName = Make<I18nLabel>();
            u.InfoDesc = Make<I18nLabel>();
            u.gameObject.AddComponent<CanvasGroup>();
        });
        // Starting a scrim costs one of the day's remaining simulations, so at least one is
        // needed.
        var simulations = today.RemainSimulation;
        Assert.True(simulations > 0);

        // The list's "new scrim" slot opens the pick screen; blue and red pick in turns.
        Make<ScrimNewSlot>().Init(picks);
        UnityEngine.Object.FindObjectOfType<ScrimNewSlot>().Click();
        var cards = picks.View.GetComponentsInChildren<ScrimSlot>();
        Assert.Equal(config.Game.GetChampionsByPatch(today.Patch).Count, cards.Length);
        // Picks alternate blue and red. Cards 0 and 2 go to blue and cards 1 and 3 to red, as the
        // stat checks below show.
        foreach (var card in cards.Take(4))
            card.OnSelect();
        Assert.Equal(simulations - 1, today.RemainSimulation);
        Assert.False(result.CloseButton.activeSelf);

        // The close button turns active when the simulated scrim has finished.
        Assert.True(EngineHost.RunUntil(() => result.CloseButton.activeSelf, 200000));
        var stat = store.GetAll<ScrimStat>().Single();
        Assert.Equal(0, stat.TeamID);
        Assert.Equal(new[] { cards[0].GetInfo().Name, cards[2].GetInfo().Name }, stat.BlueStat.Select(m => m.Champion));
        Assert.Equal(new[] { cards[1].GetInfo().Name, cards[3].GetInfo().Name }, stat.RedStat.Select(m => m.Champion));
        // Every champion's kill scores, but a death with no enemy champion to credit scores too.
        Assert.True(stat.BlueScore + stat.RedScore > 0);
        Assert.True(stat.BlueStat.Sum(m => m.Kill) <= stat.BlueScore && stat.RedStat.Sum(m => m.Kill) <= stat.RedScore);
        // Saved with the career.
        var loaded = new Store(config, "slot_mgmtb.tfm", true);
        Assert.Equal(stat.RedScore, loaded.GetAll<ScrimStat>().Single().RedScore);
        Store.Global = store;
    }

    [Fact]
    public void LockerRoomRequestsActInTheNextSetsGame()
    {
        var (a, b) = (team.Athletes[0], team.Athletes[1]);
        var rival = team.Participating.Teams.First(t => t.ID != 0);
        var names = config.Game.GetChampionsByPatch(today.Patch).Select(c => c.Name).ToList();
        // The next set as MatchHandler.StartMatch builds it: the queued events go into the Game.
        var game = new Game(2, 1, 2, config.Game, team, rival, new RandomWrapper(3), true, new GameRule(), default, default);
        game.AddChampion(names[0], TeamType.Blue, a, false);
        game.AddChampion(names[1], TeamType.Blue, b, false);
        game.AddChampion(names[2], TeamType.Red, rival.Athletes[0], false);
        game.AddChampion(names[3], TeamType.Red, rival.Athletes[1], false);
        game.AddEvent(new GameStatBonusEvent { Target = a, Attack = 5 });
        game.AddEvent(new GamePickBonusEvent { Target = b, Champ = names[1] });
        // RunGame fills a frame queue from another thread. The loop keeps dequeuing, sleeping 1 ms
        // whenever the queue is empty, until the frame marked IsLast arrives.
        var frames = GameRunner.RunGame(game);
        GameFrameData last = null;
        while (last == null || !last.IsLast)
            if (!frames.TryDequeue(out last)) System.Threading.Thread.Sleep(1);
        Champion Of(Athlete x) => game.FindChampions(c => c.Athlete.ID == x.ID).Single();
        Assert.Equal(5, Of(a).FindState<StatBonusState>().Attack);
        // Athlete a got names[0], not the bonus champion, so only b has a PickBonusState.
        Assert.Null(Of(a).FindState<PickBonusState>());
        Assert.NotNull(Of(b).FindState<PickBonusState>());

        // A pick the athlete did not get, or a ban nobody made, is a rejected request; the tenth
        // brings a news item and a condition drop the next day.
        for (int i = 0; i < 5; i++)
        {
            new GamePickBonusEvent { Target = a, Champ = names[5] }.OnStart(game);
            new GameBanEvent { Target = a, Champ = names[5] }.OnStart(game);
        }
        // The condition is set to 50 so the check below shows the next day's drop took it below
        // zero.
        a.Condition = 50;
        RunTo(today.Time.Day + 1);
        Assert.Contains(today.NewsAll, n => n.TitleKey == "news.event.request_rejected.title");
        Assert.True(a.Condition < 0);
    }
}
