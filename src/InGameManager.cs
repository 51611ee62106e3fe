/*
 * Runs the management hub between matches. Start spawns the house prefab picked from the
 * facility's athlete limit, binds the shortcut buttons and sets the next-step labels. Each frame,
 * Update refreshes those labels, opens queued news and swaps the house when its level changes,
 * until Ended is set; from then on it only hides the main UI. Advancing goes through OpenNextPopup
 * and then NextDay, which either notifies the server in a multiplayer league or runs
 * RunNextDayRoutine. The Auto methods resolve every unplayed match up to today and reload the
 * scene. Each Auto method and OpenNextPopup first requires Main on top of the focus stack and no
 * news awaiting confirmation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Syvovan.UI;
using TMPro;
using Ver2;
using Newtonsoft.Json;
using System;
using PerformanceCounter;

public class InGameManager : MonoBehaviour
{
    public Config Config;
    public TeamLogoConfig LogoConfig;
    public List<GameObject> HeaderUIs;

    public CanvasGroup Main;
    public CanvasGroup Training;
    public GameObject FirstSelected;
    public InputHandler Input;

    public string MatchScene;
    public string SeasonResultScene;
    
    public I18nLabel RoundLabel;
    public I18nLabel NextLabel;
    public NewsPanel NewsPanel;
    public GameObject NextPanel;
    public CanvasGroup NextPopup;
    public CanvasGroup AwardPopup;
    public I18nLabel NextPopupLabel;
    public ProgressSchedule Progress;

    public AudioClip BGM;

    public List<GameObject> HousePrefab;
    public Image Fade;

    public NotificationHandler NotificationHandler;
    public GameObject WeeklyButton;
    public WeeklyPanel WeeklyPanel;
    public ConsoleInputField Chat;

    public RenderTexture Frame;

    public GamingHouse House;

    /// <summary>
    /// Index into HousePrefab derived from the facility's athlete limit; Update compares it every
    /// frame to detect a change.
    /// </summary>
    private int HouseLevel;
    /// <summary>
    /// Once true, every input binding is disabled, HandleCoachCam drops its snapshot and Update
    /// only hides the UI; nothing in this class sets it back to false.
    /// </summary>
    private bool Ended;

    /// <summary>
    /// Makes NotificationHandler.Init run a single time, after the queued news has been shown.
    /// </summary>
    private bool InitNoti;

    void Awake()
    {
        // Main is pushed in Awake so it is already on the focus stack when this scene's Start
        // methods run.
        FocusStack.Push(Main, false);
    }

    // Start is called before the first frame update
    void Start()
    {
        if (InputHandler.IsPad)
        {
            InputHandler.Focused = FirstSelected;
        }

        var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);

        // Looks for a match this season and day where either side has team ID 0. A null team makes
        // that side's comparison false, so a match with both sides null never matches.
        var todayMatch = Store.Global.QuerySingle<MatchSchedule>(s => (s.BlueTeam?.ID == 0 || s.RedTeam?.ID == 0) && s.Date.Season == today.Time.Season && (s.Date.Day == today.Time.Day));
        if (todayMatch is null)
        {
            // 매치가 없다면 바로 다음 시뮬레이션 진행
            today.Time.Run = 1;
        }

        // Athlete limits map to prefab indexes in steps of two: a limit of 6 or 7 gives 0, 8 gives
        // 1 and 10 gives 2.
        HouseLevel = (today.Facility.AthleteLimit - 6) / 2;

        House = Instantiate(HousePrefab[HouseLevel]).GetComponent<GamingHouse>();
        // The house is handed the scene's Fade image; Update hands it over again whenever it
        // rebuilds the house.
        House.Fade = Fade;

        AudioHandler.PlayBGM(BGM);

        // Every binding is gated on Ended and on the chat field not having focus, so typing in
        // chat never triggers a shortcut. B additionally needs a pad, ESC works on any device, and
        // X needs the weekly button to be visible.
        Input.BindButton(ButtonType.Y,
            h => !Ended && !Chat.isFocused,
            OpenNextPopup);

        Input.BindButton(ButtonType.B,
            h => !Ended && InputHandler.IsPad && !Chat.isFocused,
            Close);

        Input.BindButton(ButtonType.ESC,
            h => !Ended && !Chat.isFocused,
            Close);

        Input.BindButton(ButtonType.X,
            h => !Ended && WeeklyButton.activeSelf && !Chat.isFocused,
            OpenWeeklyPopup);

        SetNextLabel();

        SetActivity();

        StartCoroutine(HandleCoachCam());
    }

    /// <summary>
    /// Stores a PNG of the house view in TodayData's HousePicture, but only outside a multiplayer
    /// league game. It waits one second and then for the end of the frame so the RenderTexture
    /// holds a rendered frame, and it drops the snapshot if the day ended during the wait.
    /// </summary>
    private IEnumerator HandleCoachCam()
    {
        if (NetworkHandler.Instance.State.IsInGame())
        {
            yield break;
        }

        yield return new WaitForSeconds(1.0f);

        yield return new WaitForEndOfFrame();

        if (Ended)
        {
            yield break;
        }

        Store.Global.Get<TodayData>(0).HousePicture = Frame
            .ToTexture2D()
            .EncodeToPNG();
    }

    private void OpenWeeklyPopup()
    {
        // The weekly panel opens only from the main screen, never over another popup.
        if (FocusStack.Top != Main)
        {
            return;
        }

        WeeklyPanel.Open();
    }

    private void SetActivity()
    {
        var index = NetworkHandler.PlayerIndex;
        var today = Store.Global.Get<TodayData>(0);
        var todayMatch = Store.Global.QuerySingle<MatchSchedule>(s => (s.BlueTeam?.ID == index || s.RedTeam?.ID == index) && s.Date.Season == today.Time.Season && (s.Date.Day == today.Time.Day));
        // The weekly button shows only on days without a match for the player's team. It also
        // needs one of three things: game-plus data, a season after FirstSeason, or day 10 or
        // later.
        WeeklyButton.SetActive(todayMatch == null && (Store.Global.Get<GamePlusData>(0) is not null || today.Time.Season > TodayData.FirstSeason || today.Time.Day >= 10));
    }

    void AutoRandomPlay()
    {
        // AutoRandomPlay() with no argument goes to AutoPlay, while AutoWinPlay and AutoLosePlay
        // call the AutoRandomPlay overload that takes a type; the two paths resolve matches
        // differently.
        AutoPlay(GamePlayType.Random);
    }

    void AutoWinPlay()
    {
        AutoRandomPlay(GamePlayType.Win);
    }

    void AutoLosePlay()
    {
        AutoRandomPlay(GamePlayType.Lose);
    }

    /// <summary>
    /// Resolves the season's unplayed matches up to today and advances the day. Matches without
    /// team ID 0 run as Simulation in the participating competition and as Random elsewhere. A
    /// team-0 match runs as Win when team 0 is blue and as Lose when it is red. Every call passes
    /// true as the second argument.
    /// </summary>
    void AutoRun()
    {
        if (FocusStack.Top != Main)
        {
            return;
        }

        // News flagged NeedConfirm blocks advancing: the first such item opens and the method
        // returns before any state changes.
        var unComplete = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).NewsAll.Where(n => n.NeedConfirm).ToList();
        if (unComplete.Count > 0)
        {
            NewsPanel.Open(unComplete[0]);
            return;
        }

        var today = Store.Global.Get<TodayData>(0);
        var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
        // Ended is set before matches run, so input stops and Update hides the main UI while the
        // scene reloads.
        Ended = true;
        today.Time.Run = 1;

        // Day <= today also picks up matches from earlier days that are still not flagged
        // IsPlaying.
        var matches = Store.Global.Query<MatchSchedule>(s => !s.IsPlaying && s.Date.Season == today.Time.Season && s.Date.Day <= today.Time.Day);
        foreach (var m in matches)
        {
            if ((m.BlueTeam?.ID != 0 && m.RedTeam?.ID != 0))
            {
                if (m.Competition == team.Participating)
                {
                    GameRunner.RunAutoSchedule(m, true, GamePlayType.Simulation);
                }
                else
                {
                    GameRunner.RunAutoSchedule(m, false, GamePlayType.Random);
                }
            }
            else if (m.BlueTeam?.ID == 0)
            {
                GameRunner.RunAutoSchedule(m, true, GamePlayType.Win);
            }
            else if (m.RedTeam?.ID == 0)
            {
                GameRunner.RunAutoSchedule(m, true, GamePlayType.Lose);
            }
        }

        // After every match is resolved, ToNext moves the calendar on and the scene reloads so a
        // new manager reads the new day.
        TodayData.ToNext();
        LoadScene("InGameScene");
    }

    void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Same guards as AutoPlay, plus a stop once the participating competition has ended. Other
    /// competitions run as Random and the player's competition runs matches without team 0 as Stat.
    /// For a team-0 match the type is passed as is when team 0 is blue, and swapped when it is red:
    /// Win becomes Lose, and any other type becomes Win.
    /// </summary>
    void AutoRandomPlay(GamePlayType type)
    {
        if (FocusStack.Top != Main)
        {
            return;
        }

        var unComplete = Store.Global.Get<TodayData>(0).NewsAll.Where(n => n.NeedConfirm).ToList();
        if (unComplete.Count > 0)
        {
            NewsPanel.Open(unComplete[0]);
            return;
        }

        var today = Store.Global.Get<TodayData>(0);
        var team = Store.Global.Get<TeamInfo>(0);

        if (team.Participating.IsEnd)
        {
            return;
        }

        Ended = true;

        today.Time.Run = 1;

        var matches = Store.Global.Query<MatchSchedule>(s => !s.IsPlaying && s.Date.Season == today.Time.Season && s.Date.Day <= today.Time.Day);
        foreach (var m in matches)
        {
            // Each match run sits inside a PerfCheck scope labelled run auto, which is disposed at
            // the end of the using block.
            using (new PerfCheck("run auto"))
            {
                if (m.Competition != team.Participating)
                {
                    GameRunner.RunAutoSchedule(m, false, GamePlayType.Random);
                    continue;
                }

                if (m.BlueTeam?.ID == 0)
                {
                    GameRunner.RunAutoSchedule(m, false, type);
                }
                else if (m.RedTeam?.ID == 0)
                {
                    GameRunner.RunAutoSchedule(m, false, type == GamePlayType.Win ? GamePlayType.Lose : GamePlayType.Win);
                }
                else
                {
                    GameRunner.RunAutoSchedule(m, false, GamePlayType.Stat);
                }
            }
        }

        TodayData.ToNext();

        LoadScene("InGameScene");
    }

    /// <summary>
    /// Same guards and day advance as AutoRandomPlay(type), but it differs in how matches run.
    /// Matches without team 0, or every match when the type is Random, run as Simulation with true
    /// in the participating competition and as Random with false elsewhere. Team-0 matches get the
    /// type, mirrored for the red side.
    /// </summary>
    void AutoPlay(GamePlayType type)
    {
        if (FocusStack.Top != Main)
        {
            return;
        }

        var unComplete = Store.Global.Get<TodayData>(0).NewsAll.Where(n => n.NeedConfirm).ToList();
        if (unComplete.Count > 0)
        {
            NewsPanel.Open(unComplete[0]);
            return;
        }

        var today = Store.Global.Get<TodayData>(0);
        var team = Store.Global.Get<TeamInfo>(0);

        if (team.Participating.IsEnd)
        {
            return;
        }

        Ended = true;

        today.Time.Run = 1;

        var matches = Store.Global.Query<MatchSchedule>(s => !s.IsPlaying && s.Date.Season == today.Time.Season && s.Date.Day <= today.Time.Day);
        foreach (var m in matches)
        {
            // With Random, or any match without team ID 0, the match is simulated instead of
            // forced.
            if (type == GamePlayType.Random || (m.BlueTeam?.ID != 0 && m.RedTeam?.ID != 0))
            {
                if (m.Competition == team.Participating)
                {
                    GameRunner.RunAutoSchedule(m, true, GamePlayType.Simulation);
                }
                else
                {
                    GameRunner.RunAutoSchedule(m, false, GamePlayType.Random);
                }
            }
            else if (m.BlueTeam?.ID == 0)
            {
                GameRunner.RunAutoSchedule(m, false, type);
            }
            else if (m.RedTeam?.ID == 0)
            {
                // For example, Win with team 0 on red runs as Lose, and Lose runs as Win.
                GameRunner.RunAutoSchedule(m, false, type == GamePlayType.Win ? GamePlayType.Lose : GamePlayType.Win);
            }
        }

        TodayData.ToNext();

        LoadScene("InGameScene");
    }

    /// <summary>
    /// Called from Start and every frame in Update, so the labels follow news confirmation and the
    /// day type. While news awaits confirmation, the hint shows the count and the round label asks
    /// for progress, and NextPopupLabel is left unchanged. Otherwise the day type picks the texts:
    /// a match day looks up the player's match, an award day names the season and league, and any
    /// other day is a plain next day.
    /// </summary>
    private void SetNextLabel()
    {
        var index = NetworkHandler.PlayerIndex;
        var today = Store.Global.Get<TodayData>(index);
        var remain = Store.Global.Get<TodayData>(index).NewsAll.Count(n => n.NeedConfirm);
        if (remain > 0)
        {
            NextLabel.text = "in_game.navigate.remain";
            NextLabel.SetBuildParam(new Dictionary<string, string>
            {
                { "count", remain.ToString() },
            });
            RoundLabel.text = "menu.progress_require";
            return;
        }

        RoundLabel.gameObject.SetActive(true);

        // Only the low three bits count, so a TodayType of 10 gives 2 (match day) and 11 gives 3
        // (award day).
        var type = today.TodayType & 7;
        if (type == 2)
        {
            // Unlike Start, this looks up the match by the player's index rather than team ID 0.
            var nextMatch = Store.Global.QuerySingle<MatchSchedule>(s => (s.BlueTeam?.ID == index || s.RedTeam?.ID == index) && s.Date.Season == today.Time.Season && (s.Date.Day == today.Time.Day));
            if (nextMatch is null)
            {
                NextLabel.text = "in_game.navigate.next_day";
                NextPopupLabel.text = "in_game.next_day";
                RoundLabel.text = "menu.progress_empty";
            }
            else
            {
                NextLabel.text = "in_game.navigate.next_match";
                NextPopupLabel.text = "in_game.next_match";
                // The opponent is whichever side is not the player's team; if it is null, the
                // localized match.unknown text fills in.
                var opponent = nextMatch.BlueTeam?.ID == index ? nextMatch.RedTeam : nextMatch.BlueTeam;

                RoundLabel.text = "in_game.navigate.round";
                RoundLabel.SetBuildParam(new()
                {
                    { "match", nextMatch.MatchInfo },
                    { "team", opponent?.Name ?? I18n.Info.Table.Get("match.unknown") }
                });
            }
        }
        else if (type == 3)
        {
            NextLabel.text = "in_game.navigate.next_award";
            NextPopupLabel.text = "in_game.next_award";
            RoundLabel.text = "menu.progress_award";
            RoundLabel.SetBuildParam(new()
            {
                { "year", today.Time.Season.ToString() },
                { "league", today.LastResult.Competition.Info.Name }
            });
        }
        else
        {
            NextLabel.text = "in_game.navigate.next_day";
            NextPopupLabel.text = "in_game.next_day";
            RoundLabel.text = "menu.progress_empty";
        }
    }

    // Update is called once per frame
    void Update()
    {
        // After the day has ended, Main and the header UIs are hidden every frame and nothing else
        // runs.
        if (Ended)
        {
            Main.gameObject.SetActive(false);
            foreach (var ui in HeaderUIs)
            {
                ui.SetActive(false);
            }
            return;
        }

        SetNextLabel();

        var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
        // At most one queued news item opens per frame, and only while Main is on top, so an open
        // popup holds the rest back; RemoveNews is called right after opening.
        if (today.News.Count > 0 && FocusStack.Top == Main)
        {
            NewsPanel.Open(today.News[0]);
            today.RemoveNews();
        }

        // Notifications start once, on the first frame where the queue is empty and Main is on
        // top.
        if (today.News.Count == 0 && FocusStack.Top == Main && !InitNoti)
        {
            NotificationHandler.Init();
            InitNoti = true;
        }

        // Same level formula as Start; when the athlete limit moves to another level, the old
        // house is destroyed and the matching prefab is spawned with the Fade image.
        var level = (today.Facility.AthleteLimit - 6) / 2;
        if (level != HouseLevel)
        {
            HouseLevel = level;
            Destroy(House.gameObject);

            House = Instantiate(HousePrefab[HouseLevel]).GetComponent<GamingHouse>();
            House.Fade = Fade;
        }
    }

    /// <summary>
    /// What back or escape does depends on the top of the focus stack. On Main, every object tagged
    /// SubMenu is popped; on Training nothing happens; a PopupWindow closes itself. Anything else
    /// is popped, passing false when it carries ActiveWhenPop and true otherwise.
    /// </summary>
    public void Close()
    {
        var top = FocusStack.Top;
        if (top == Main)
        {
            foreach (var submenu in GameObject.FindGameObjectsWithTag("SubMenu"))
            {
                submenu.GetComponent<SubMenu>().Pop();
            }
        }
        else if (top == Training)
        {

        }
        else if (top.TryGetComponent<PopupWindow>(out var popup))
        {
            popup.Close();
        }
        else
        {
            FocusStack.Pop(!top.TryGetComponent<ActiveWhenPop>(out _));
        }
    }

    public void OpenNextPopup()
    {
        if (FocusStack.Top != Main)
        {
            return;
        }

        var unComplete = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).NewsAll.Where(n => n.NeedConfirm).ToList();
        if (unComplete.Count > 0)
        {
            NewsPanel.Open(unComplete[0]);
            return;
        }

        var today = Store.Global.Get<TodayData>(0);
        var type = today.TodayType & 7;
        // The award popup is only used outside a multiplayer league game; in one, an award day
        // falls back to NextPopup.
        if (!NetworkHandler.Instance.State.IsInGame() && type == 3)
        {
            FocusStack.Push(AwardPopup, true);
            return;
        }
        FocusStack.Push(NextPopup);
    }

    /// <summary>
    /// Ended guards against a second press advancing twice. The next panel and popup are hidden
    /// before the day is handed to the server or run locally.
    /// </summary>
    public void NextDay()
    {
        if (Ended)
        {
            return;
        }

        Ended = true;
        NextPanel.SetActive(false);
        NextPopup.gameObject.SetActive(false);

        if (NetworkHandler.Instance.State.IsInGame())
        {
            // In a multiplayer league the server is told the scene ended with state Manage, and
            // nothing advances locally.
            NetworkHandler.Instance.SendToServer(new EndLeagueScenePacket { State = MultiLeagueState.Manage });
        }
        else
        {
            RunNextDay();
        }
    }

    public void RunNextDay()
    {
        StartCoroutine(RunNextDayRoutine());
    }

    public void SkipAward()
    {
        StartCoroutine(SkipAwardRoutine());
    }

    /// <summary>
    /// Sets Run, shows the progress view with a constant value of 1 and reloads the scene; ToNext
    /// is not called here.
    /// </summary>
    private IEnumerator SkipAwardRoutine()
    {
        Ended = true;

        var today = Store.Global.Get<TodayData>(0);

        today.Time.Run = 1;

        yield return RunProgress(() => 1);

        LoadScene("InGameScene");
    }

    /// <summary>
    /// Branches on the day type. On a match day with a team-0 match, the house moves to the stadium
    /// and then MatchScene loads. On a match day without one, progress follows today's matches and
    /// the scene reloads. On an award day, ToNext runs only after the stadium move, just before
    /// SeasonResultScene loads. Any other day shows full progress and reloads.
    /// </summary>
    private IEnumerator RunNextDayRoutine()
    {
        var today = Store.Global.Get<TodayData>(0);

        var type = today.TodayType & 7;
        if (type == 2)
        {
            var todayMatch = Store.Global.QuerySingle<MatchSchedule>(s => (s.BlueTeam?.ID == 0 || s.RedTeam?.ID == 0) && s.Date.Season == today.Time.Season && s.Date.Day == today.Time.Day);

            // 매치가 없다면 바로 다음 시뮬레이션 진행
            if (todayMatch is null)
            {
                // The list is queried once, but the lambda below reads each match's Progress again
                // on every call; for example, two matches at 0.5 and 1.0 report 0.75.
                var nexts = Store.Global.Query<MatchSchedule>(s => s.Date.Season == today.Time.Season && s.Date.Day == today.Time.Day);
                today.Time.Run = 1;

                // Progress is the average of today's match progress; a day without matches is done.
                yield return RunProgress(() => nexts.Count == 0 ? 1 : nexts.Sum(n => n.Progress) / nexts.Count);

                LoadScene("InGameScene");
            }
            else
            {
                House.MoveToStadium(() => LoadScene(MatchScene));
                yield break;
            }
        }
        else if (type == 3)
        {
            House.MoveToStadium(() =>
            {
                TodayData.ToNext();
                LoadScene(SeasonResultScene);
            });
            yield break;
        }
        else
        {
            yield return RunProgress(() => 1);

            LoadScene("InGameScene");
        }
    }

    /// <summary>
    /// Opens the progress view, then waits for Progress.RunRoutine, which receives prog and a
    /// SeasonTime built from today's season and day.
    /// </summary>
    private IEnumerator RunProgress(System.Func<float> prog)
    {
        Progress.Open();

        var today = Store.Global.Get<TodayData>(0);
        var time = new SeasonTime(today.Time.Season, today.Time.Day);
        yield return Progress.RunRoutine(prog, time);
    }
}
