// The start: the engine's part and no more. Loads data/, brings up a scene's root objects with their inspector
// fields, runs the life cycle and the frame loop, hands key presses typed on standard input to the input
// system's messages, and brings up the scene the code asks for with SceneManager.LoadScene.
//
//   dotnet run --project start [Scene] [--Field=value ...] [--games=N] [--frames=N] [--save=DIR]
//
// Scene: TitleScene (default), InGameScene, MatchScene, RoomListScene, SingleMatchLobbyScene, LeagueLobbyScene,
// TestStarter, TestMatchHandler, BanPickTestHandler.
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
        // InGameScene: the next-day popup's button, the house of each level.
        SceneBuilder.Value<InGameManager>("MatchScene", "MatchScene");
        SceneBuilder.Value<InGameManager>("SeasonResultScene", "SeasonResultScene");
        SceneBuilder.Button<InGameManager>("NextPopup", m => m.NextDay());
        SceneBuilder.Button<InGameManager>("AwardPopup", m => m.SkipAward());
        SceneBuilder.Prefab<InGameManager>("HousePrefab", "Scenes/House", "Scenes/House", "Scenes/House");
        SceneBuilder.Prefab<GamingHouse>("Coach", "Scenes/Coach");
        SceneBuilder.List<Ver2.ProgressSchedule>("Slots", 4);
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
        foreach (var side in new[] { "BlueMove", "RedMove", "BlueCards", "RedCards" }) SceneBuilder.List<StadiumIntro>(side, 4);
        SceneBuilder.Prefab<StadiumIntro>("AthletePrefab", "Scenes/StadiumAthlete");
        SceneBuilder.Field<MatchHandler>("BanPickPanel", typeof(BanPickView), typeof(CanvasGroup), typeof(Syvovan.UI.UIElement));
        SceneBuilder.Field<MatchHandler>("Blocked", typeof(UnityEngine.UI.Image));
        SceneBuilder.Field<MatchHandler>("Swap", typeof(CanvasGroup));
        SceneBuilder.With<MatchResultPanel>(typeof(CanvasGroup));
        SceneBuilder.With<MatchResultLeague>(typeof(Syvovan.UI.UIElement));
        SceneBuilder.List<MatchResultReward>("Materials", 4);
        SceneBuilder.Value<MatchRankBoard>("InGameScene", "InGameScene");
        SceneBuilder.Value<MatchRankBoard>("EndingScene", "EndingScene");
        SceneBuilder.With<LockerRoomView>(typeof(SpriteRenderer));
        SceneBuilder.With<LockerRoomBubble>(typeof(CanvasGroup));
        SceneBuilder.Field<LockerRoomChat>("Panel", typeof(Syvovan.UI.UIElement));
        foreach (var icon in new[] { "Condition", "Attack", "Defence" }) SceneBuilder.Field<LockerRoomPlayer>(icon, typeof(SpriteRenderer));
        SceneBuilder.List<LockerRoomChat>("Buttons", 4);
        SceneBuilder.Choices<LockerRoomChat>("Buttons", "Panel", (chat, i) => chat.Select(i));
        foreach (var place in new[] { "Chairs", "CandSit", "Standing", "ChairSits", "CandEnds" }) SceneBuilder.List<LockerRoomView>(place, 6);
        SceneBuilder.Prefab<LockerRoomView>("CoachPrefab", "Scenes/LockerRoomCoach");
        SceneBuilder.Prefab<LockerRoomView>("PlayerPrefab", "Scenes/LockerRoomPlayer");
        SceneBuilder.Prefab<LockerRoomView>("ObjectPrefab", typeof(SpriteRenderer));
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
        SceneBuilder.Prefab<MatchAthleteSlot>("PropSlot", typeof(Ver2.MemberPropertySlot));
        SceneBuilder.Prefab<MatchSelectSlot>("PropSlot", typeof(Ver2.MemberPropertySlot));
        SceneBuilder.Prefab<MatchAthleteSlot>("DeathPrefab", typeof(DeathIndicator));
        SceneBuilder.Prefab<MatchResultLeague>("MatchPrefab", typeof(MatchResultItem));
        SceneBuilder.Prefab<MatchResultLeague>("RankPrefab", typeof(MatchRankTeam));
        SceneBuilder.Prefab<StadiumIntro>("ChatPrefab", typeof(StadiumChat), typeof(CanvasGroup));
        SceneBuilder.Prefab<LockerRoomPeople>("NamePrefab", typeof(UnityEngine.UI.Text), typeof(Ver2.LockerRoomName));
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
        SceneBuilder.Prefab<TrainingReportView>("Slot", typeof(TrainingReportAthlete));
        SceneBuilder.Prefab<EventMatchResultView>("SlotPrefab", typeof(TrainingReportAthlete));
        SceneBuilder.Prefab<GiftView>("SlotPrefab", typeof(GiftSlot));
        SceneBuilder.Prefab<Ver2.PatchContents>("NewChampPrefab", typeof(Ver2.PatchNewChampion));
        SceneBuilder.Prefab<Ver2.PatchContents>("AdjustPrefab", typeof(Ver2.PatchAdjust));
        SceneBuilder.Prefab<MatchChampion>("HpDeltaValue", typeof(HPDeltaValue));
        SceneBuilder.Prefab<Ver2.PatchNewChampion>("SlotPrefab", typeof(Ver2.PatchNewChampionSlot));
        SceneBuilder.Prefab<Ver2.PatchAdjust>("AdjustSlot", typeof(Ver2.PatchAdjustSlot));
        SceneBuilder.Prefab<Ver2.InterviewContents>("AskPrefab", typeof(InterviewAsk));
        SceneBuilder.Prefab<Ver2.SaveUI>("SlotPrefab", typeof(Ver2.SaveSlot));
        SceneBuilder.Prefab<Ver2.LoadUI>("SlotPrefab", typeof(Ver2.LoadSlot));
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
        SceneBuilder.Field<LobbyHandler>("StartButton", typeof(UnityEngine.UI.Button));
        SceneBuilder.Prefab<LobbyTeamContainer>("TeamInfoPrefab", typeof(LobbyTeamInfo));
        SceneBuilder.Prefab<LobbyTeamContainer>("EmptyPrefab", typeof(LobbyTeamInfo));
        // The champion pool and balance windows: a click on a champion toggles or selects it.
        SceneBuilder.List<UsingChampPopup>("TagButtons", 6);
        SceneBuilder.List<BalanceChampPopup>("TagButtons", 6);
        SceneBuilder.Prefab<UsingChampPopup>("SlotPrefab", typeof(UsingChampSlot), typeof(UIHover));
        SceneBuilder.Prefab<BalanceChampPopup>("SlotPrefab", typeof(BalanceChampSlot), typeof(ViewChampStat), typeof(UIHover));
        SceneBuilder.Click<UsingChampSlot>(s => s.Select());
        SceneBuilder.Click<BalanceChampSlot>(s => s.Select());
        // Saved leagues: a click on a save hosts it; in its room a click on a team asks for it.
        SceneBuilder.Prefab<LoadMultiGameUI>("SlotPrefab", typeof(LoadMultiGameSlot));
        SceneBuilder.Click<LoadMultiGameSlot>(s => s.Click());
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
        EngineHost.Reset();
        Directory.CreateDirectory(save);
        EngineHost.Configure(Loader.Root, save);
        Config = Loader.LoadConfig();
        // The 1-v-1 room's athletes of each level (amateur ... worlds), for a draft.
        SceneBuilder.Value<SingleMatchLobby>("AthleteConfig", Enumerable.Range(1, 5).Select(i => Loader.Load<RecruitConfig>("Lobby/Athlete" + i)).ToList());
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
    MatchPhase phase;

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
                // The UI input module: A submits the selected button.
                var selected = EventSystem.current.currentSelectedGameObject;
                if (next == "A") SceneBuilder.Submit(selected);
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
        if (top != focus && top) Console.WriteLine("focus " + top.name);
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
        var type = typeof(Config).Assembly.GetType(typeName);
        // The shown one first; a closed window's own button opens it.
        var target = type == null ? null : (Component)UnityEngine.Object.FindObjectsOfType(type, true).OrderBy(o => !((Component)o).gameObject.activeInHierarchy).FirstOrDefault();
        if (target == null)
        {
            Console.WriteLine("no " + typeName + " in the scene");
            return;
        }
        // A clicked button is the selected one.
        if (target.TryGetComponent<UnityEngine.UI.Selectable>(out _)) InputHandler.Focused = target.gameObject;
        // The member of that object's component that has it (the named one first): a text field types, a text
        // property is set, a method is called.
        foreach (var c in target.GetComponents<Component>().OrderBy(c => c != target))
        {
            var field = c.GetType().GetField(member)?.GetValue(c);
            var property = c.GetType().GetProperty(member);
            var method = c.GetType().GetMethods().FirstOrDefault(m => m.Name == member && m.GetParameters().Length == (argument == null ? 0 : 1));
            if (field is UnityEngine.UI.Text text) text.text = argument;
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

    public bool KeysTaken => keys.IsEmpty;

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
        b.Root<Syvovan.UI.FocusStack>("FocusStack");
        b.Root<Camera>("Main Camera").tag = "MainCamera";
        b.Share(input.GetComponent<InputHandler>()).Share(events);
        switch (scene)
        {
        case "TitleScene":
            RootComponent = b.Root<TitleHandler>("TitleHandler");
            // The multiplayer menu (the title's MultiButtons) and the profile window that it opens.
            var multi = b.Window<MultiplayerButtons>("MultiplayerButtons");
            ((TitleHandler)RootComponent).MultiButtons = multi.GetComponent<CanvasGroup>();
            b.Share(multi).Window<ProfilePanel>("ProfilePanel");
            b.Root<TitleGameRunner>("GameView"); // the demo's view: effects find it by that name (GunnerUltEffect)
            break;
        case "InGameScene":
            b.Root<GameDataHandler>("GameDataHandler");
            RootComponent = b.Root<InGameManager>("InGameManager");
            break;
        case "MatchScene":
            b.Root<GameDataHandler>("GameDataHandler");
            // The match and its view point at each other, as do the panels that show them.
            b.Share(RootComponent = b.Root<MatchHandler>("MatchHandler")).Share(b.Root<GameView>("GameView"));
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
            b.Share(RootComponent = b.Root(lobby.Name, lobby).GetComponent(lobby));
            if (lobby == typeof(LeagueLobby)) b.Share(b.Root<LobbyTeamContainer>("LobbyTeamContainer"));
            b.Share(b.Window<UsingChampPopup>("UsingChampPopup")).Share(b.Window<BalanceChampPopup>("BalanceChampPopup")).Share(b.Window<TeamSelectPopup>("TeamSelectPopup"));
            break;
        case "SingleMatchDraftScene":
            RootComponent = b.Root<DraftHandler>("DraftHandler");
            break;
        case "TestMatchHandler":
            // The match scene with the sandbox match handler in the match handler's place.
            b.Root<GameDataHandler>("GameDataHandler");
            b.Share(RootComponent = b.Root<TestMatchHandler>("MatchHandler")).Share(b.Root<GameView>("GameView"));
            b.Root("ChampionInfoUI").tag = "ChampionInfoUI";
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
        SetOptions(RootComponent);
        b.Activate();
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
