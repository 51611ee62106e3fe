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
public class ManagementBTests : IDisposable
{
    readonly DataLoader loader = new DataLoader();
    readonly Config config;
    readonly string folder = Path.Combine(Path.GetTempPath(), "mgmtb-" + Guid.NewGuid().ToString("N"));
    readonly Store store;
    readonly TodayData today;
    readonly TeamInfo team;

    public ManagementBTests()
    {
        EngineHost.Reset();
        Directory.CreateDirectory(folder);
        EngineHost.Configure(loader.Root, folder);
        config = loader.LoadConfig();
        Make<I18n>(i => i.Json = loader.Load<TextAsset>("I18n.json")).tag = "I18n";
        Make<FocusStack>();
        Store.Global = new Store(config, "slot_mgmtb.tfm", false);
        GameData.CreateNewGame(new TeamInfo { NameKey = "Mine", Symbol = 3 }, "Coach", 1, config, config.Hair);
        store = Store.Global;
        today = store.Get<TodayData>(0);
        team = store.Get<TeamInfo>(0);
        StandaloneFileBrowser.OpenPaths = null;
        StandaloneFileBrowser.SavePath = null;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Store.Global = null;
        StandaloneFileBrowser.OpenPaths = null;
        StandaloneFileBrowser.SavePath = null;
        Directory.Delete(folder, true);
    }

    /// <summary>A scene object whose fields are set before it wakes, as the scene file does.</summary>
    static T Make<T>(Action<T> set = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        go.SetActive(false);
        if (parent) go.transform.SetParent(parent, false);
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        set?.Invoke(c);
        go.SetActive(true);
        return c;
    }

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

    static List<T> Many<T>(int count) where T : Component => Enumerable.Range(0, count).Select(_ => Make<T>()).ToList();

    /// <summary>A news view inside the news panel's layout, as NewsPanel opens it.</summary>
    static T NewsView<T>(Action<T> set) where T : NewsContents
    {
        var layout = Make<UILayout>(l => l.gameObject.AddComponent<UIElement>());
        return Make(set, layout.transform);
    }

    void RunTo(int day)
    {
        while (today.Time.Day < day)
        {
            foreach (var m in store.Query<MatchSchedule>(s => !s.IsPlaying && s.BlueTeam != null && s.RedTeam != null
                         && s.Date.Season == today.Time.Season && s.Date.Day <= today.Time.Day))
                GameRunner.RunAutoSchedule(m, false, GamePlayType.Stat);
            TodayData.ToNext();
        }
    }

    byte[] Png(string name, byte shade)
    {
        var texture = new Texture2D(2, 2);
        texture.SetPixel(0, 0, new Color(shade / 255f, 0, 0, 1));
        var path = Path.Combine(folder, name);
        File.WriteAllBytes(path, texture.EncodeToPNG());
        return File.ReadAllBytes(path);
    }

    static CommonStore SavedCommon(string folder) =>
        (CommonStore)new BinaryFormatter().Deserialize(new MemoryStream(File.ReadAllBytes(Path.Combine(folder, "common"))));

    [Fact]
    public void InterviewAnswerMovesConditionAndCountsForAchievements()
    {
        Make<GogGalaxyManager>().gameObject.AddComponent<SteamworksHandler>();
        today.AddInterview("win_streak", new List<int> { 1, 3, 2, 4 }, null);
        var news = today.News.OfType<InterviewNews>().Single();
        foreach (var a in team.Athletes) a.InterviewType = 1;
        var before = team.Athletes.Select(a => a.Condition).ToList();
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

        // The first answer's type (1) is every athlete's type: 90% of them +30 condition.
        view.GetComponentInChildren<InterviewAnswer>().Answer(0);
        Assert.True(news.IsComplete);
        Assert.Empty(news.Negative);
        Assert.Equal(news.Positive.Count, team.Athletes.Count(a => a.Condition > before[team.Athletes.IndexOf(a)]));
        Assert.NotNull(view.GetComponentInChildren<InterviewResult>());
        Assert.Equal(news.Positive.Count, store.Get<EventData>(0).GetInt("Achievement/LockerRoomUpCount"));
        Assert.Equal(ups + news.Positive.Count, SteamUserStats.GetStatInt("LockerRoomUpCount"));
    }

    [Fact]
    public void SettingsAreKeptInPrefs()
    {
        var language = Make<LanguageButton>(b => b.Option = Make<I18nLabel>());
        var label = Make<I18nLabel>(l => l.Key = "news.interview.title");
        var volume = Make<AudioButton>(b => { b.Key = "MasterVolume"; b.Value = Make<Text>(); b.Slider = Make<Slider>(s => s.maxValue = 100); });
        volume.Slider.onValueChanged.AddListener(_ => volume.SetValue());
        var resolution = Make<ResolutionManager>(r => r.Resolutions = new List<Vector2Int> { new(1280, 720), new(1600, 900), new(1920, 1080) });
        var option = Make<ResolutionOption>(o => o.NowOption = Make<Text>());
        EngineHost.RunFrame();
        Assert.Equal("Interview", label.text);
        Assert.Equal("1920x1080", option.NowOption.text);

        language.Left();
        volume.OnLeft();
        option.Left();
        var full = Screen.fullScreen;
        Make<FullscreenButton>(b => b.State = Make<I18nLabel>()).Toggle();
        EngineHost.RunFrame();

        Assert.Equal("", label.text); // no German table in the shipped I18n: every label was refreshed
        Assert.Equal("49", volume.Value.text);
        Assert.Equal(0.49f, AudioListener.volume, 3);
        Assert.Equal("1600x900", option.NowOption.text);
        Assert.Equal((1600, 900, !full), (Screen.width, Screen.height, Screen.fullScreen));
        var prefs = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"));
        Assert.Contains("\"Language\": \"de\"", prefs.Replace("\":\"", "\": \""));

        // A new run (the prefs file is kept) starts from the kept choices.
        EngineHost.Reset();
        Screen.SetResolution(1920, 1080, full);
        Make<ResolutionManager>(r => r.Resolutions = new List<Vector2Int> { new(1280, 720), new(1600, 900), new(1920, 1080) });
        var again = Make<AudioButton>(b => { b.Key = "MasterVolume"; b.Value = Make<Text>(); b.Slider = Make<Slider>(s => s.maxValue = 100); });
        var lang = Make<LanguageButton>(b => b.Option = Make<I18nLabel>());
        EngineHost.RunFrame();
        Assert.Equal(49f, again.Slider.value);
        Assert.Equal("setting.lang_type.de", lang.Option.Key);
        Assert.Equal((1600, 900, !full), (Screen.width, Screen.height, Screen.fullScreen));
    }
}
