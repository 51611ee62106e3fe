/*
 * Runs one series of sets between two scheduled teams: side selection, champion ban and pick,
 * athlete swaps, the simulated game, then each set's result, until one team reaches WinMatch set
 * wins. Start binds input and calls Init, which finds the schedule entry and then either plays the
 * local intro or asks the server for the Ready step. Offline, Process advances Phase by calling
 * local methods directly; online, it sends MatchFlowProcessPacket steps, and the static
 * [SubscribePacket] handlers call back into the one Instance set in Start. Team1 and Team2 are
 * fixed for the series, while BlueTeam and RedTeam swap with the parity of Set, so per-team
 * counters are kept by Team1/Team2 and mapped to sides whenever they are shown. InitDefaultInfo
 * builds the Banpick and Game objects, so it must run before any ban, pick or game step.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Banpick;
using Syvovan.UI;
using UnityEngine.Networking;
using System.Threading.Tasks;

/// <summary>
/// A scene-level MonoBehaviour that stores itself in the static Instance field, so only one copy
/// may be live for the packet handlers to reach the right one.
/// </summary>
public class MatchHandler : MonoBehaviour
{
	public Config Config;
    public NewsImageHandler NewsHandler;
    public CameraSetter Setter;
	public GameView View;
    public InputHandler Input;
    public List<MatchAthleteSlot> BlueAthletes;
    public List<MatchAthleteSlot> RedAthletes;
	public RectTransform BluePanel;
	public RectTransform RedPanel;
    public GameObject Blocked;
	public MatchPhase Phase;
	public GameObject Swap;
	public SwapHandler SwapHandler;
    /// <summary>
    /// Set wins a team needs to take the series; Init and InitDefaultInfo overwrite it from
    /// Match.NeedWin.
    /// </summary>
    public int WinMatch = 1;
	/// <summary>
	/// One-based set counter. Its parity decides which team plays blue, and Process uses Set == 1
	/// to choose the intro over the locker room after selection.
	/// </summary>
	private int Set = 1;
	/// <summary>
	/// Game events queued for the coming set. FilterEvent trims them, StartMatch copies them into
	/// Game, and they are cleared whenever Set advances.
	/// </summary>
	public readonly List<IGameEvent> Events = new List<IGameEvent>();
    public AudioClip BanPick;
    public AudioClip Battle;
    /// <summary>
    /// Example: in set 1 Team1 is blue, in set 2 Team2 is blue, in set 3 Team1 is blue again, so
    /// any side-based lookup must be redone after Set changes.
    /// </summary>
    public TeamInfo BlueTeam => (Set % 2 == 0) ? Team2 : Team1;
    public TeamInfo RedTeam => (Set % 2 == 0) ? Team1 : Team2;

    protected Game Game;
    private IBanPick Banpick;
    /// <summary>
    /// BlueScore and RedScore count kills by side for the current set; BlueDeal and RedDeal are
    /// only filled by HandleDamage in Damage event matches.
    /// </summary>
    public int BlueScore = 0;
    public int RedScore = 0;
    public int BlueDeal = 0;
    public int RedDeal = 0;
    /// <summary>
    /// Set wins and kill totals for the whole series, kept per schedule team rather than per side
    /// so they stay correct when sides flip.
    /// </summary>
    private int Team1Match = 0;
    private int Team2Match = 0;
    private int Team1Kill = 0;
    private int Team2Kill = 0;
    /// <summary>
    /// Reset to 0 in InitDefaultInfo; EndMatch grants an achievement when it is still 0 at the end
    /// of an offline four-player set.
    /// </summary>
    public int EnemyUltOn = 0;

    [NonSerialized] 
	private TeamInfo Team1;
    [NonSerialized] 
	private TeamInfo Team2;
	public StadiumIntro Intro;
	public MatchResultPanel ResultPanel;
	public MatchSelectPanel SelectPanel;
    public MatchSelectPanel MultiSelectPanel;
	public StrategyPanel StrategyPanel;
	public LockerRoom LockerRoom;
	public GameObject BanPickPanel;
    public MatchHeader HeadPanel;
    public MatchRankBoard FinalResult;
    public MatchKillLogList KillLogList;
    public TutorialHandler Tutorial;
    public GameObject Extend;
    public RectTransform ExtendBar;
    public RectTransform ExtendBG;
    public GameObject SuddenDeath;
    public RectTransform ExtendNumber;
    public GameObject SurrenderUI;
    public GameObject ExtendEffect;
    public GameObject SuddenDeathEffect;
    public GameObject Downsampling;

    /// <summary>
    /// Search depth handed to the ban/pick AI when the schedule entry has no Competition.
    /// </summary>
    public int PracticeK;

    public GameObject WaitPanel;
    /// <summary>
    /// Latest time value received in a MatchTimePacket.
    /// </summary>
    public int MultiTime;
    public GameObject MultiSwapTimeLimit;
    public GameRule GetRule()
    {
        return Rule;
    }
    [NonSerialized]
    private HashSet<Athlete> FirstPlayer;
    /// <summary>
    /// Starts as a plain GameRule and is replaced by CreateRule only when the schedule entry
    /// carries an event match.
    /// </summary>
    protected GameRule Rule = new GameRule();
    [NonSerialized] 
    protected MatchSchedule Match;
    /// <summary>
    /// Interleaves the sides slot by slot: with PlayerCount 2 the list is Blue0, Red0, Blue1, Red1.
    /// </summary>
    public List<Athlete> AthleteInGame
	{
		get
		{
            var athletes = new List<Athlete>();
            for (int i = 0; i < Match.PlayerCount; ++i)
            {
                athletes.Add(BlueAthletes[i].GetInfo());
                athletes.Add(RedAthletes[i].GetInfo());
            }
            return athletes;
		}
	}
	
	public MatchSchedule GetSchedule()
	{
		return Match;
	}

    // if game is started before match scene, MatchHandler is intialized here
    protected virtual void Init()
    {
        // Offline, the match is today's schedule entry with a side whose team ID is 0; a null team
        // yields a null ID, which never equals 0, so that side cannot match.
        var networkHandler = NetworkHandler.Instance;

        if (networkHandler.State == NetworkConnectState.None)
        {
            // get today's match
            var today = Store.Global.Get<TodayData>(0);
            today.Time.Run = 1;
            Match = Store.Global.QuerySingle<MatchSchedule>(s =>
            {
                if ((s.BlueTeam?.ID == 0) || (s.RedTeam?.ID == 0))
                {
                    if (s.Date.Season == today.Time.Season)
                    {
                        return s.Date.Day == today.Time.Day;
                    }
                }

                return false;
            });

            // If today's match is not exist, practice
            if (Match == null)
            {
                // With no scheduled entry for today, the stored practice schedule is used, so
                // Match is never null on the offline path once this returns.
                Match = Store.Global.Get<PracticeMatchSchedule>(0);
            }
        }
        else
        {
            // Online, a single match uses the stored schedule at key 0; otherwise the entry is the
            // one for today whose blue or red team ID equals the local PlayerIndex.
            if (Store.Global.Get<MultiplayData>(0).Type == MultiplayType.SingleMatch)
            {
                Match = Store.Global.Get<MatchSchedule>(0);
            }
            else
            {
                var myIndex = NetworkHandler.PlayerIndex;
                var today = Store.Global.Get<TodayData>(0);
                today.Time.Run = 1;

                Match = Store.Global.QuerySingle<MatchSchedule>(s => ((s.BlueTeam?.ID == myIndex) || 
                            (s.RedTeam?.ID == myIndex)) && (s.Date.Season == today.Time.Season) && (s.Date.Day == today.Time.Day));
            }
        }


        // Team1 and Team2 are captured once here; every later side mapping compares BlueTeam and
        // RedTeam against them by reference.
        Team1 = Match.BlueTeam;
        Team2 = Match.RedTeam;
        WinMatch = Match.NeedWin;


        // Offline, the set is prepared and the intro plays at once; online, nothing is built here
        // and the server is told this client is Ready.
        if (networkHandler.State == NetworkConnectState.None)
        {
            InitDefaultInfo();
            Intro.Run(Match);
        }
        else
        {
            NetworkHandler.Instance.SendToServer(new MatchFlowProcessPacket()
            {
                Step = (MatchFlowStep.Ready, 0)
            });
        }
    }

	private void Start()
	{
		// Assigned before Init so the static packet handlers can reach this handler as soon as the
		// server replies.
		Instance = this;

        AudioHandler.PlayBGM(BanPick);

        // Y always goes to Process, which does its own phase checks; the View button only opens
        // strategy in the Ready phase with no focused UI context.
        Input.BindButton(ButtonType.Y, 0, Process);
        Input.BindButton(ButtonType.View, h => Phase == MatchPhase.Ready && FocusStack.Context == null, OpenStrategy);
        Init();
	}

    public void InitSelect()
    {
        // Rebuilds the set state, then opens the selection panel (the multiplayer one when online)
        // locked until the tutorial callback finishes.
        AudioHandler.PlayBGM(BanPick);
        InitDefaultInfo();
        var panel = NetworkHandler.Instance.State.IsInGame() ? MultiSelectPanel : SelectPanel;
        panel.Init(Match, Set);
        // Process has no case for the Tutorial phase, so Y presses do nothing until the callback
        // switches to Select.
        Phase = MatchPhase.Tutorial;
        panel.GetComponent<CanvasGroup>().interactable = false;

        Tutorial.Select(() =>
        {
            // Online, the locker-room camera and intro object are restored before selection
            // becomes usable.
            if (NetworkHandler.Instance.State.IsInGame())
            {
                LockerRoom.Setter.Set();
                Intro.gameObject.SetActive(true);
            }
            panel.GetComponent<CanvasGroup>().interactable = true;

            Phase = MatchPhase.Select;

            if (InputHandler.IsPad) { panel.GetComponent<UIElement>().TriggerFocus(); }
        });
    }

    protected GameRule CreateRule(EventMatchData match)
    {
        // Maps the event type to a rule; for example FastAttack lowers Attack and AttackFrame by
        // 50, while SlowAttack raises both by 100.
        switch (match.Type)
        {
            case EventMatchType.FastMove: return new PatchRule { MoveSpeed = 3 };
            case EventMatchType.FastCast: return new PatchRule { SkillFrame = -80 };
            case EventMatchType.FastAttack: return new PatchRule { Attack = -50, AttackFrame = -50 };
            case EventMatchType.SlowAttack: return new PatchRule { Attack = 100, AttackFrame = 100 };
            case EventMatchType.Defence: return new PatchRule() { Defence = 200 };
            case EventMatchType.Weak: return new AthleteRule();
            case EventMatchType.SpeedGame: return new SettingRule();
            case EventMatchType.Damage: return new DamageRule();
        }

        // Event types without a case here, such as Lose or CategoryBan, play under a plain
        // GameRule.
        return new GameRule();
    }

    // set match panel & banpick. if game is started before match scene, this method run on Start()
    void InitDefaultInfo()
    {
		// Resets the current set: header, score, overtime UI, AI ban/pick, Game and athlete slots.
		// Init, InitSelect and InitBanpick all call it.
		int playerCount = Match.PlayerCount;

		WinMatch = Match.NeedWin;
		BlueScore = 0;
		RedScore = 0;
        EnemyUltOn = 0;

        HeadPanel.InitTeam(BlueTeam, RedTeam);
        HeadPanel.UpdateSetInfo(Match);
		HeadPanel.RebuildScore(BlueScore, RedScore);
		// Example: in set 2 Team2 plays blue, so the blue side of the header shows Team2Match.
		HeadPanel.RebuildMatch(WinMatch, BlueTeam == Team1 ? Team1Match : Team2Match,
            RedTeam == Team1 ? Team1Match : Team2Match);

		View.ResetAll();
        BluePanel.GetComponent<CanvasGroup>().interactable = false;
        RedPanel.GetComponent<CanvasGroup>().interactable = false;

        HeadPanel.RoundInfo.gameObject.SetActive(true);

        // 연장 & 서든데스
        Extend.SetActive(false);
        // Sets the overtime bar to the full width of its background so the countdown in
        // HandleFrame starts from full.
        ExtendBar.sizeDelta = new Vector2(ExtendBG.rect.width, ExtendBar.sizeDelta.y);
        ExtendNumber.gameObject.SetActive(false);
        SuddenDeath.SetActive(false);

        if (SurrenderUI)
        {
            SurrenderUI.SetActive(false);
        }

        var today = Store.Global.Get<TodayData>(0);
        int patchId = today.Patch;

        // The opponent of the local player; that opponent's stored network drives AI ban/pick here
        // and receives the result in EndMatch.
        int otherId = BlueTeam.ID == NetworkHandler.PlayerIndex ? RedTeam.ID : BlueTeam.ID;
        var network = Store.Global.GetNetwork(otherId);

        // The new AI needs the network as a PredictionModel, and the as cast gives null for any
        // other type; both AIs get a fresh random seed in [0, 100000000).
        if (Store.Global.UseNewAI)
        {
            Banpick = new MtcsBanPick(network as Banpick.ML.PredictionModel, Config.Game, patchId, new RandomWrapper(UnityEngine.Random.Range(0, 100000000)), today.BanpickRule, 0.4f, 
                (Match.Competition == null) ? PracticeK : Match.Competition.BanpickDepth);
        }
        else
        {
            Banpick = new MonteBanPick(network, Config.Game, patchId, new RandomWrapper(UnityEngine.Random.Range(0, 100000000)), today.BanpickRule, 
                Match.Competition == null ? PracticeK : Match.Competition.BanpickDepth);
        }

		// A global ban for the day removes that champion from both teams' choices.
		if (today.GlobalBan != null)
		{
			Banpick.GlobalBan(Config.Game.GetChampionByName(today.GlobalBan));
		}

        var validChamps = Store.Global.Config.Game.GetChampionsByPatch(patchId);

        // A CategoryBan event bans every champion of the event's category among the champions
        // valid for this patch.
        if (Match?.EventMatch != null)
        {
            if (Match.EventMatch.Type == EventMatchType.CategoryBan)
            {
                foreach (var info in validChamps)
                {
                    if (info.Category == Match.EventMatch.Category)
                    {
                        Banpick.GlobalBan(info);
                    }
                }
            }

            Rule = CreateRule(Match.EventMatch);
        }

        Banpick.SetStrategy(BlueTeam.Strategy, RedTeam.Strategy);

		// The Game's set number is the number of sets already decided plus one; after a 1-1 split
		// this is set 3.
		Game = new Game(playerCount, Team1Match + Team2Match + 1, WinMatch, Config.Game,
			BlueTeam, RedTeam, new RandomWrapper(UnityEngine.Random.Range(0, 100000000)),
            true, Rule, default(Strategy), default(Strategy));

        // Slots from PlayerCount up to the fourth are hidden; this expects at least four slots per
        // side.
        for (int i = playerCount; i < 4; i++)
        {
            BlueAthletes[i].gameObject.SetActive(false);
            RedAthletes[i].gameObject.SetActive(false);
        }

        // Only first-team athletes fill the slots, in list order, so each side needs at least
        // PlayerCount of them; the order comes from the stored team lists that the packet handlers
        // reorder.
        var blueAthletes = BlueTeam.Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).ToList();
        var redAthletes = RedTeam.Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).ToList();

		for (int i = 0; i < playerCount; i++)
		{
            BlueAthletes[i].Init(blueAthletes[i]);
            RedAthletes[i].Init(redAthletes[i]);

            Banpick.Add(blueAthletes[i], TeamType.Blue);
            Banpick.Add(redAthletes[i], TeamType.Red);
		}

        var banpickPanel = BanPickPanel.GetComponent<RectTransform>();

        // Parks the ban/pick panel one panel height below its anchor so InitBanpickRoutine can
        // slide it up to zero.
        banpickPanel.anchoredPosition = new Vector2(0, -banpickPanel.rect.height);
    }

    void TestMode()
    {
        View.PlaySpeed = 10;
    }

	public void ResetPanelPos(TeamType team)
	{
        // Re-centres both side panels horizontally, then hides only the given team's panel.
        BluePanel.anchoredPosition = new Vector2(0, BluePanel.anchoredPosition.y);
        RedPanel.anchoredPosition = new Vector2(0, RedPanel.anchoredPosition.y);

        if (team == TeamType.Blue)
        {
            BluePanel.gameObject.SetActive(false);
        }
        else
        {
            RedPanel.gameObject.SetActive(false);
        }
	}

    // Initialize banpick scene
    public void InitBanpick()
    {
        // Rebuilds the set, starts the ban/pick view for the local side, hides every other panel
        // and then animates the entrance.
        InitDefaultInfo();

        var today = Store.Global.Get<TodayData>(0);
        int patchId = today.Patch;

        // The local player is blue when the blue team's ID equals PlayerIndex; otherwise red.
        BanPickPanel.GetComponent<BanPickView>().Init(Match, today.BanpickRule, patchId,
            (BlueTeam.ID == NetworkHandler.PlayerIndex) ? TeamType.Blue : TeamType.Red);

        WaitPanel.SetActive(false);
        SelectPanel.gameObject.SetActive(false);
        MultiSelectPanel.gameObject.SetActive(false);
        StrategyPanel.gameObject.SetActive(false);

        BanPickPanel.SetActive(true);
        BluePanel.gameObject.SetActive(true);
        RedPanel.gameObject.SetActive(true);

        StartCoroutine(InitBanpickRoutine());
    }

    IEnumerator InitBanpickRoutine()
    {
        // The blocker is switched on at zero alpha, then faded to full over 0.6 seconds before the
        // panels move.
        Blocked.SetActive(true);

        var blockImg = Blocked.GetComponent<Image>();
        blockImg.color = new Color(blockImg.color.r, blockImg.color.g, blockImg.color.b, 0);

        yield return UIAnimations.Ease(0f, 1f, EasingFunction.Ease.EaseOutExpo, 0.6f, alpha =>
        {
            blockImg.color = new Color(blockImg.color.r, blockImg.color.g, blockImg.color.b, alpha);
        });

        // Both side panels and the header start 0.6-second moves together; the one-second wait
        // below lets them finish before the camera is set.
        var blueRoutine = UIAnimations.Move(BluePanel, BluePanel.anchoredPosition, new Vector2(0, BluePanel.anchoredPosition.y),
            EasingFunction.Ease.EaseOutCirc, 0.6f);
        var redRoutine = UIAnimations.Move(RedPanel, RedPanel.anchoredPosition, new Vector2(0, RedPanel.anchoredPosition.y),
            EasingFunction.Ease.EaseOutCirc, 0.6f);
        HeadPanel.MoveDown(0.6f);

        StartCoroutine(blueRoutine);
        StartCoroutine(redRoutine);

        yield return new WaitForSeconds(1f);
        Setter.Set();
        Intro.gameObject.SetActive(false);

        var rect = BanPickPanel.GetComponent<RectTransform>();

        yield return UIAnimations.Move(rect, rect.anchoredPosition, new Vector2(0, 0),
            EasingFunction.Ease.EaseOutCirc, 0.6f);

        yield return new WaitForSeconds(0.5f);

        Tutorial.Banpick(() => 
        {
            Phase = MatchPhase.BanPick;
            // Ban/pick input is only opened to the local player when they own the blue side.
            BanPickPanel.GetComponent<CanvasGroup>().interactable = BlueTeam.ID == NetworkHandler.PlayerIndex;
            BanPickPanel.GetComponent<BanPickView>().ChangeState();
        });
    }

    public void OpenStrategy()
    {
        // Opens strategy for whichever schedule team belongs to the local player, regardless of
        // the current side.
        StrategyPanel.Init(Team1.ID == NetworkHandler.PlayerIndex ? Team1 : Team2);
    }

    public void Process()
    {
        // Any focused UI context swallows the Y button for every phase.
        if (FocusStack.Context != null) { return; }

        switch (Phase)
        {
            // Ready means swaps are done: online the client waits while the server is told to
            // start the game; offline the set starts at once.
            case MatchPhase.Ready:
                if (NetworkHandler.Instance.State.IsInGame())
                {
                    WaitPanel.SetActive(true);
                    Phase = MatchPhase.WaitBanPick;

                    NetworkHandler.Instance.SendToServer(new MatchFlowProcessPacket()
                    {
                        Step = (MatchFlowStep.Game, 0)
                    });
                }
                else
                {
                    StartMatch();
                }
                break;
            case MatchPhase.Select:
                if (NetworkHandler.Instance.State.IsInGame())
                {
                    WaitPanel.SetActive(true);
                    Phase = MatchPhase.WaitBanPick;

                    NetworkHandler.Instance.SendToServer(new MatchFlowProcessPacket()
                    {
                        Step = (MatchFlowStep.Banpick, 0)
                    });
                }
                else
                {
                    // Offline, events are filtered against the chosen lineups, then the first set
                    // continues through the intro and later sets through the locker room.
                    Phase = MatchPhase.WaitBanPick;
                    SelectPanel.gameObject.SetActive(false);
                    FilterEvent();

                    if (Set == 1)
                    {
                        Intro.AfterSelect();
                    }
                    else
                    {
                        LockerRoom.AfterSelect(Match.PlayerCount);
                    }
                }
                
                break;
        }
    }

    private void FilterEvent()
    {
        // Uses the first PlayerCount athletes in each team list, so it depends on selection having
        // already reordered those lists.
        var bluePlayers = BlueTeam.Athletes.Take(Match.PlayerCount).ToList();
        var redPlayers = RedTeam.Athletes.Take(Match.PlayerCount).ToList();

        // Only events targeting an athlete are checked; they are dropped when the target is on
        // neither lineup, and every other event stays.
        Events.RemoveAll(e => e is IAthleteTargetGameEvent tevent && !bluePlayers.Contains(tevent.Target) &&
            !redPlayers.Contains(tevent.Target));
    }

    public virtual void EndMatch()
    {
        // Picks the set winner and records the set win, local results and the result panel. In all
        // three cases a tie goes to Red: with BlueScore 3 and RedScore 3, Red wins.
        Phase = MatchPhase.EndMatch;

        TeamType winTeam;

        // In a Lose event the side with fewer kills wins, and the set win goes to whichever
        // schedule team played that side.
        if (Match?.EventMatch?.Type == EventMatchType.Lose)
        {
            winTeam = BlueScore < RedScore ? TeamType.Blue : TeamType.Red;

            if (BlueScore < RedScore)
            {
                if (BlueTeam == Team1) Team1Match++;
                else Team2Match++;
            }
            else
            {
                if (RedTeam == Team1) Team1Match++;
                else Team2Match++;
            }
        }
        else if (Match?.EventMatch?.Type == EventMatchType.Damage)
        {
            // In a Damage event the side with more summed dealing wins.
            winTeam = BlueDeal > RedDeal ? TeamType.Blue : TeamType.Red;

            if (BlueDeal > RedDeal)
            {
                if (BlueTeam == Team1) Team1Match++;
                else Team2Match++;
            }
            else
            {
                if (RedTeam == Team1) Team1Match++;
                else Team2Match++;
            }
        }
        else
        {
            winTeam = BlueScore > RedScore ? TeamType.Blue : TeamType.Red;

            if (BlueScore > RedScore)
            {
                if (BlueTeam == Team1) Team1Match++;
                else Team2Match++;
            }
            else
            {
                if (RedTeam == Team1) Team1Match++;
                else Team2Match++;
            }
        }


        // Offline only: marks the tutorial played, applies the result to the champion patch,
        // updates the opponent's AI network, adds kill totals and applies each player's result.
        if (!NetworkHandler.Instance.State.IsInGame())
        {
            Store.Global.Get<TodayData>(0).IsPlayTutorial = true;

            var patch = Store.Global.Get<ChampionPatch>(0);
            patch.ApplyMatchResult(Game, false);

            int otherId = BlueTeam.ID == NetworkHandler.PlayerIndex ? RedTeam.ID : BlueTeam.ID;
            // The network is adjusted for the side the opponent played in this set, not for the
            // opponent's schedule slot.
            Store.Global.AdjustNetwork(otherId, Game, BlueTeam.ID == NetworkHandler.PlayerIndex ? TeamType.Red : TeamType.Blue);

            if (BlueTeam == Team1)
            {
                Team1Kill += BlueScore;
                Team2Kill += RedScore;
            }
            else
            {
                Team1Kill += RedScore;
                Team2Kill += BlueScore;
            }

            if (Match != null)
            {
                for (int i = 0; i < Match.PlayerCount; ++i)
                {
                    var blueStat = BlueAthletes[i].Stat.Stat;
                    var redStat = RedAthletes[i].Stat.Stat;

                    Match.ApplyPlayerResult(Game, blueStat, BlueAthletes[i].GetInfo());
                    Match.ApplyPlayerResult(Game, redStat, RedAthletes[i].GetInfo());
                }
            }

            // Checked only for four-player sets.
            if (EnemyUltOn == 0 && Match.PlayerCount == 4)
            {
                SteamworksHandler.AddStatInt("Unfair", 1);
                SteamworksHandler.SetAchievement("30_UNFAIR");
            }
        }

        // The GameEnd step is sent in both modes.
        NetworkHandler.Instance.SendToServer(new MatchFlowProcessPacket()
        {
            Step = (MatchFlowStep.GameEnd, 0)
        });

        // True when the winning side is the one whose team ID equals the local PlayerIndex.
        var isPlayerWin = (winTeam == TeamType.Blue && BlueTeam.ID == NetworkHandler.PlayerIndex) ||
            (winTeam == TeamType.Red && RedTeam.ID == NetworkHandler.PlayerIndex);

		KillLogList.Clear();
        SurrenderUI.SetActive(false);
		HeadPanel.RebuildMatch(WinMatch, BlueTeam == Team1 ? Team1Match : Team2Match,
			RedTeam == Team1 ? Team1Match : Team2Match);
		// The panel receives blue's set wins then red's set wins, mapped from the schedule teams
		// through the current sides.
		ResultPanel.Init(isPlayerWin, BlueTeam, RedTeam, BlueTeam == Team1 ? Team1Match : Team2Match,
		    RedTeam == Team2 ? Team2Match : Team1Match);
    }

    public void Surrender()
    {
        // Only allowed while the set is being played, and only offline.
        if (Phase != MatchPhase.InMatch) { return; }

        if (!NetworkHandler.Instance.State.IsInGame())
        {
            RunSurrender(NetworkHandler.PlayerIndex);
        }
    }

    private void RunSurrender(int surrender)
    {
        // Ends the set at once; the set win goes to whichever schedule team does not have the
        // surrendering ID.
        View.Stop();

        Phase = MatchPhase.EndMatch;
        // Unlike EndMatch, the champion patch, tutorial flag and achievement are not updated here,
        // and the result panel always reports a loss.
        if (Team1.ID == surrender) { Team2Match++; }
        else { Team1Match++; }

        int otherId = BlueTeam.ID == NetworkHandler.PlayerIndex ? RedTeam.ID : BlueTeam.ID;
        Store.Global.AdjustNetwork(otherId, Game, BlueTeam.ID == NetworkHandler.PlayerIndex ? TeamType.Red : TeamType.Blue);

        if (BlueTeam == Team1)
        {
            Team1Kill += BlueScore;
            Team2Kill += RedScore;
        }
        else
        {
            Team1Kill += RedScore;
            Team2Kill += BlueScore;
        }

        if (Match != null)
        {
            for (int i = 0; i < Match.PlayerCount; ++i)
            {
                var blueStat = BlueAthletes[i].Stat.Stat;
                var redStat = RedAthletes[i].Stat.Stat;

                Match.ApplyPlayerResult(Game, blueStat, BlueAthletes[i].GetInfo());
                Match.ApplyPlayerResult(Game, redStat, RedAthletes[i].GetInfo());
            }
        }

        KillLogList.Clear();
        SurrenderUI.SetActive(false);
        ExtendNumber.gameObject.SetActive(false);
        ExtendEffect.SetActive(false);
        SuddenDeath.SetActive(false);

        HeadPanel.RebuildMatch(WinMatch, BlueTeam == Team1 ? Team1Match : Team2Match,
            RedTeam == Team1 ? Team1Match : Team2Match);
        ResultPanel.Init(false, BlueTeam, RedTeam, BlueTeam == Team1 ? Team1Match : Team2Match,
            RedTeam == Team2 ? Team2Match : Team1Match);
    }

    public Task<string> AutoBan(TeamType team)
    {
        // The final flag is true only for Lose event matches, matching how EndMatch decides those.
        return GameRunner.RunBanpick(Banpick, team, false,
            Match?.EventMatch?.Type == EventMatchType.Lose);
    }

    public Task<string> AutoPick(TeamType team)
    {
        return GameRunner.RunBanpick(Banpick, team, true,
            Match?.EventMatch?.Type == EventMatchType.Lose);
    }

    TeamType GetWinTeam(bool isPlayerWin)
    {
        // The reference side is the one whose team ID is 0; a loss returns the other side, so with
        // blue at ID 0 and isPlayerWin false the result is Red.
        var team = BlueTeam.ID == 0 ? TeamType.Blue : TeamType.Red;

        if (!isPlayerWin)
        {
            return team.Enemy();
        }

        return team;
    }

    // include
    // 1. Get Statistics & apply on schedule
    // 2. save result to game result in match record
    public void CloseMatch(bool isPlayerWin)
    {
        // Offline: gathers per-athlete stats, saves the set, then either closes the series or
        // prepares the locker room and the next set.
        if (!NetworkHandler.Instance.State.IsInGame())
        {
            var stats = new List<AthleteMatchStat>();

            for (int i = 0; i < Match.PlayerCount; ++i)
            {
                var blueStat = BlueAthletes[i].Stat.Stat;
                var redStat = RedAthletes[i].Stat.Stat;

                stats.Add(new AthleteMatchStat { Stat = blueStat, AthleteID = BlueAthletes[i].GetInfo().ID });
                stats.Add(new AthleteMatchStat { Stat = redStat, AthleteID = RedAthletes[i].GetInfo().ID });

                // Fans change only for athletes whose team has UseKey set.
                if (BlueAthletes[i].GetInfo().Team.UseKey)
                {
                    BlueAthletes[i].GetInfo().AddFans(isPlayerWin);
                }

                if (RedAthletes[i].GetInfo().Team.UseKey)
                {
                    RedAthletes[i].GetInfo().AddFans(isPlayerWin);
                }
            }

            if (NewsHandler)
            {
                NewsHandler.OnSetEnd(Match, stats, isPlayerWin);
            }

            // The set result is saved before the series check so the locker room can show it on
            // the non-final path.
            var result = Game.SaveStat(Match, GetWinTeam(isPlayerWin), BlueScore, RedScore, stats);

            // The series ends as soon as either team reaches WinMatch; with WinMatch 2, a 2-1
            // score ends it here.
            if (Team1Match == WinMatch || Team2Match == WinMatch)
            {
                Match?.ApplyMatchResult(Team1Match, Team2Match, Team1Kill, Team2Kill);

                if (NewsHandler)
                {
                    // The news reports a player win when the series winner's team ID is 0.
                    NewsHandler.OnMatchEnd(Match, stats, Match.Winner.ID == 0);
                }

                if (Match?.EventMatch != null)
                {
                    var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
                    var blueInGame = BlueAthletes.Take(Match.PlayerCount).Select(s => s.GetInfo()).ToList();
                    var redInGame = RedAthletes.Take(Match.PlayerCount).Select(s => s.GetInfo()).ToList();
                    // The report features the lineup of the side whose team ID is 0.
                    var bestAthletes = BlueTeam.ID == 0 ? blueInGame : redInGame;

                    today.AddNews(new EventMatchReportNews(today.Time, Match, bestAthletes));
                }

                // Without a Competition the day advances and the in-game scene loads; otherwise
                // the final rank board opens.
                if (Match?.Competition == null)
                {
                    TodayData.ToNext();
                    SceneManager.LoadScene(FinalResult.InGameScene);
                }
                else
                {
                    FinalResult.Init();
                }
                
                return;
            }

            // CollectData only posts when the game has ended and the match belongs to a
            // competition.
            StartCoroutine(CollectData());
            Store.Global.Get<TodayData>(0).AddMinute(UnityEngine.Random.Range(32, 61)); // 32 ~ 60

            // LockerRoom.Init receives the finished set's number, and only then is Set advanced,
            // flipping sides for the next set.
            Phase = MatchPhase.LockerRoom;
            LockerRoom.Init(Match, result, Set, isPlayerWin);
            Set++;
            Events.Clear();
        }
		else
        {
            // Online series end: a single-match server closes and returns to the lobby, a
            // single-match client disconnects, and other modes show the final board.
            if (Team1Match == WinMatch || Team2Match == WinMatch)
            {
                if (Store.Global.Get<MultiplayData>(0).Type == MultiplayType.SingleMatch)
                {
                    if (NetworkHandler.Instance.State == NetworkConnectState.Server)
                    {
                        NetworkHandler.Instance.CloseServer(false);
                        SceneManager.LoadScene("SingleMatchLobbyScene");
                    }
                    else
                    {
                        NetworkHandler.Instance.Disconnect(false);
                    }
                }
                else
                {
                    FinalResult.Init();
                }
            }
            else
            {
                // Online, the set counter and events advance here and the server is told the set
                // is closed.
                Set++;
                Events.Clear();

                NetworkHandler.Instance.SendToServer(new MatchFlowProcessPacket()
                {
                    Step = (MatchFlowStep.Close, 0)
                });
            }
        }
	}

    IEnumerator CollectData()
    {
        // Serializes the finished game to JSON and posts it once, logging either the error or the
        // response text.
        if (Game.IsEnd && (Match?.Competition != null))
        {
            var str = JsonConvert.SerializeObject(new GameCollectData(Game));
            // A string Post form-encodes the body, so the upload handler is replaced with the raw
            // UTF-8 JSON bytes and a JSON content type.
            using (var request = UnityWebRequest.Post("https://analytics.example/collect-data", str))
            {
                byte[] bodyRaw = new System.Text.UTF8Encoding().GetBytes(str);
                request.uploadHandler = new UploadHandlerRaw(bodyRaw);
                request.downloadHandler = new DownloadHandlerBuffer();
                request.SetRequestHeader("Content-Type", "application/json");

                yield return request.SendWebRequest();

                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.Log(request.error);
                }
                else
                {
                    Debug.Log(request.downloadHandler.text);
                }
            }
        }

        yield break;
    }

    public void BanChampion(TeamType team, string name)
    {
        // The ban reaches the AI, the ban/pick view and the Game's per-side ban list together.
        Banpick.Ban(Config.Game.GetEntity<ChampionInfo>(name));
        BanPickPanel.GetComponent<BanPickView>().ApplyBan(Config.GetEntityViewInfo(name));
        
        if (team == TeamType.Blue)
        {
            Game.BlueBan.Add(name);
        }
        else
        {
            Game.RedBan.Add(name);
        }
    }

    public bool IsChange(Athlete athlete)
    {
        // An athlete counts as changed when they were not on the field in the first set.
        if (FirstPlayer == null) { return false; }

        return !FirstPlayer.Contains(athlete);
    }

    /// <summary>
    /// True when the decided sets total WinMatch * 2 - 2; with WinMatch 3 that is four sets, which
    /// while the series is still open means 2-2.
    /// </summary>
    public bool IsLastSet => Team1Match + Team2Match == WinMatch * 2 - 2;

    public void SelectChampion(TeamType team, int idx, string name)
    {
        var current = (team == TeamType.Blue) ?  BlueAthletes[idx] : RedAthletes[idx];
        // Game assigns the champion an id, and the slot shows that id; the last argument flags a
        // substitute player.
        int id = Game.AddChampion(name, team, current.GetInfo(), IsChange(current.GetInfo()));

        Banpick.Pick(Config.Game.GetEntity<ChampionInfo>(name), team, current.GetInfo());
        current.InitInfo(View, id, name, true);
    }

    public void InitMatch()
    {
        BanPickPanel.SetActive(false);
        // Entered after ban/pick: hands the Game to the view and opens the swap stage for the
        // local side.
        View.Init(Game);

        SwapHandler.Init(BlueTeam.ID == NetworkHandler.PlayerIndex ? TeamType.Blue : TeamType.Red);

        Swap.SetActive(true);

        if (BlueTeam.ID == NetworkHandler.PlayerIndex)
        {
            BluePanel.GetComponent<CanvasGroup>().interactable = true;
        }
        else
        {
            RedPanel.GetComponent<CanvasGroup>().interactable = true;
        }

        if (!NetworkHandler.Instance.State.IsInGame())
        {
            // Offline, the AI side reorders its slots: for each slot whose champion differs from
            // the best pairing for that athlete, it swaps with the slot holding the preferred
            // champion; if slot 0 holds B but its best is A and slot 1 holds A, the two swap.
            var infos = Banpick.GetBest(BlueTeam.ID == NetworkHandler.PlayerIndex ? TeamType.Red : TeamType.Blue,
                Match?.EventMatch?.Type == EventMatchType.Lose);
            var athletes = BlueTeam.ID == NetworkHandler.PlayerIndex ? RedAthletes : BlueAthletes;

            for (int i = 0; i < Match.PlayerCount; ++i)
            {
                var inf = infos.Find(bi => bi.Athlete == athletes[i].GetInfo());

                if (inf.Champ.Name != athletes[i].Champion)
                {
                    for (int j = 0; j < Match.PlayerCount; ++j)
                    {
                        if (inf.Champ.Name == athletes[j].Champion)
                        {
                            athletes[i].Swap(athletes[j]);
                            break;
                        }
                    }
                }
            }
        }

        if (InputHandler.IsPad)
        {
            if (BlueTeam.ID == NetworkHandler.PlayerIndex) { 
                InputHandler.Focused = BlueAthletes[0].gameObject;
            }
            else
            {
                InputHandler.Focused = RedAthletes[0].gameObject;
            }
        }

        // Every slot's swap card is shown, including hidden slots.
        foreach (var athlete in BlueAthletes)
        {
            athlete.SwapCard.View();
        }

        foreach (var athlete in RedAthletes)
        {
            athlete.SwapCard.View();
        }

        // All swap input is locked until the tutorial callback reopens the local side and sets the
        // Ready phase.
        Swap.GetComponent<CanvasGroup>().interactable = false;
        BluePanel.GetComponent<CanvasGroup>().interactable = false;
        RedPanel.GetComponent<CanvasGroup>().interactable = false;

        Tutorial.Swap(BlueTeam.ID == NetworkHandler.PlayerIndex, () => {
            Swap.GetComponent<CanvasGroup>().interactable = true;

            if (BlueTeam.ID == NetworkHandler.PlayerIndex)
            {
                BluePanel.GetComponent<CanvasGroup>().interactable = true;
            }
            else
            {
                RedPanel.GetComponent<CanvasGroup>().interactable = true;
            }

            // Online, a time limit for swapping is shown once the phase is Ready.
            Phase = MatchPhase.Ready;

            if (NetworkHandler.Instance.State.IsInGame())
            {
                MultiSwapTimeLimit.SetActive(true);
            }
        });
    }

    protected void OnKill(KillEvent e)
    {
        // Any team other than Blue is counted as a red kill.
        if (e.Team == TeamType.Blue)
        {
            BlueKill();
        }
        else
        {
            RedKill();
        }
    }

    void StartMatch()
    {
        ResultPanel.gameObject.SetActive(false);
        MultiSwapTimeLimit.SetActive(false);
        WaitPanel.SetActive(false);

        // Strategies and queued events are applied to the Game before the view starts running it.
        Game.SetStrategy(BlueTeam.Strategy, RedTeam.Strategy);
        foreach (var evt in Events)
        {
            Game.AddEvent(evt);
        }

        SwapHandler.Cancel();
        Swap.SetActive(false);

        Blocked.SetActive(false);
        HeadPanel.StartMatch();

		if (Match != null)
		{
            BluePanel.GetComponent<CanvasGroup>().interactable = false;
            RedPanel.GetComponent<CanvasGroup>().interactable = false;

            // First-set lineups are recorded only while no set has been decided, so IsChange
            // compares later sets against them.
            if (Team1Match + Team2Match == 0)
            {
                FirstPlayer = new HashSet<Athlete>();
                for (int i = 0; i < Match.PlayerCount; i++)
                {
                    FirstPlayer.Add(BlueAthletes[i].GetInfo());
                    FirstPlayer.Add(RedAthletes[i].GetInfo());
                }
            }

            for (int i = 0; i < Match.PlayerCount; ++i)
            {
                BlueAthletes[i].InitMatch();
                RedAthletes[i].InitMatch();
            }
		}

        AudioHandler.PlayBGM(Battle);

        if (NewsHandler)
        {
            NewsHandler.InitData();
        }

        KillLogList.Init(View);
		// The kill handler is subscribed before Run so no kill from the first frame is missed.
		View.Subscribe<KillEvent>(OnKill);
        View.Run();

        // The view runs but stays paused until the tutorial callback sets IsPlay and switches to
        // InMatch, the only phase where surrender works.
        Phase = MatchPhase.Tutorial;

        Tutorial.Game(() => 
        {
            View.IsPlay = true;

            Store.Global.Get<TodayData>(0).IsPlayTutorial = true;
            Phase = MatchPhase.InMatch;
        });

        InputHandler.Focused = null;
    }

    public void BlueKill()
    {
        // In Damage event matches the header shows dealing instead, so kills are counted but not
        // displayed.
        BlueScore++;

        if (Match?.EventMatch?.Type != EventMatchType.Damage)
        {
            HeadPanel.RebuildScore(BlueScore, RedScore);
        }
    }

    public void RedKill()
    {
        RedScore++;

        if (Match?.EventMatch?.Type != EventMatchType.Damage)
        {
            HeadPanel.RebuildScore(BlueScore, RedScore);
        }
    }

    private void HandleDamage()
    {
        if (Match?.EventMatch?.Type != EventMatchType.Damage)
        {
            return;
        }

        // Recomputed from zero every frame by summing every slot's dealing, including hidden
        // slots.
        BlueDeal = 0;
        RedDeal = 0;

        foreach (var slot in BlueAthletes)
        {
            BlueDeal += slot.Stat.Stat.Dealing;
        }

        foreach (var slot in RedAthletes)
        {
            RedDeal += slot.Stat.Stat.Dealing;
        }

        // Shown in tenths with integer division: a BlueDeal of 1234 appears as 123.
        HeadPanel.RebuildScore(BlueDeal / 10, RedDeal / 10);
    }

    public virtual void HandleFrame(int frame)
    {
        // Ten seconds into the set the offline surrender button appears.
        if (frame == Config.Game.Setting.FramePerSecond * 10 && SurrenderUI && 
            !NetworkHandler.Instance.State.IsInGame())
        {
            SurrenderUI.SetActive(true);
        }

        HandleNumber(frame);
        HandleDamage();

        // Nothing below runs until the frame passes the game's normal length.
        if (frame <= Game.GameLength) { return; }

        HeadPanel.RoundInfo.gameObject.SetActive(false);

        // The overtime effect plays only on the first frame of overtime.
        if (!Extend.gameObject.activeSelf && !SuddenDeath.gameObject.activeSelf) { ExtendEffect.SetActive(true); }
        Extend.SetActive(true);

        // Overtime lasts ten seconds of frames. With 60 frames per second and GameLength 3600,
        // frame 3900 gives value 0.5 and frame 4200 gives 0, which switches to sudden death.
        float elapsedTime = frame - Game.GameLength;
        float value = 1 - elapsedTime / (Config.Game.Setting.FramePerSecond * 10f);

        float prev = ExtendBar.rect.width;
        float current = value * ExtendBG.rect.width;

        // Each tween lasts one frame, so the bar follows the frame updates smoothly.
        float duration = 1f / Config.Game.Setting.FramePerSecond;

        // Once overtime runs out, the bar and countdown hide and sudden death stays shown; its
        // effect plays only when it first appears.
        if (value <= 0)
        {
            Extend.SetActive(false);
            ExtendNumber.gameObject.SetActive(false);
            if (!SuddenDeath.gameObject.activeSelf) { SuddenDeathEffect.SetActive(true); }
            SuddenDeath.SetActive(true);

            return;
        }

        StartCoroutine(UIAnimations.Ease(prev, current, EasingFunction.Ease.Linear, duration, v =>
        {
            ExtendBar.sizeDelta = new Vector2(v, ExtendBar.sizeDelta.y);
        }));
    }

    void HandleNumber(int frame)
    {
        // Runs once per whole second of game frames.
        if (frame % Config.Game.Setting.FramePerSecond != 0) { return; }

        // Seconds left minus one: with 60 frames per second and GameLength 3600, frame 3000 shows
        // 9, frame 3540 shows 0, and frame 3600 gives -1 and hides the number.
        int current = (Game.GameLength - frame) / Config.Game.Setting.FramePerSecond - 1;

        if (current >= 10) { return; }

        if (current < 0)
        {
            ExtendNumber.gameObject.SetActive(false);
            return;
        }

        ExtendNumber.gameObject.SetActive(true);
        ExtendNumber.GetComponent<Text>().text = current.ToString();

        // Each new number scales down from 3 to 1 over half a second.
        StartCoroutine(UIAnimations.Ease(3, 1, EasingFunction.Ease.EaseOutExpo, 0.5f, scale =>
        {
            ExtendNumber.localScale = new Vector3(scale, scale, scale);
        }));
    }

    void StartClientBanpick()
    {
        // Entry point for the server-driven ban/pick.
        InitBanpick();
    }

    [SubscribePacket]
    public static void OnMatchStartPacket(MatchStartPacket a)
    {
        // The server starts the set; this skips the local Ready handling in Process.
        Instance.StartMatch();
    }

    [SubscribePacket]
    public static void OnTimePacket(MatchTimePacket packet)
    {
        // Only stores the time value.
        Instance.MultiTime = packet.Time;
    }

    [SubscribePacket]
    public static void OnStartBanpickPacket(MatchStartBanpickPacket packet)
    {
        // Rebuilds both sides' athlete lists from the server's ID order, so InitBanpick fills the
        // slots in that order; BlueTeam and RedTeam are taken from the current Set.
        Instance.BlueTeam.Athletes = packet.BlueOrder.Select(id => Store.Global.Get<Athlete>(id)).ToList();
        Instance.RedTeam.Athletes = packet.RedOrder.Select(id => Store.Global.Get<Athlete>(id)).ToList();

        Instance.StartClientBanpick();
    }

    [SubscribePacket]
    public static void OnStartSelectPacket(MatchStartSelectPacket a)
    {
        Instance.ResultPanel.gameObject.SetActive(false);
        Instance.InitSelect();
    }

    [SubscribePacket]
    public static void OnSetStrategyPcket(SetStrategyPacket packet)
    {
        // The strategy is written to the stored team with that ID.
        Store.Global.Get<TeamInfo>(packet.Team).Strategy = packet.Strategy;
    }

    [SubscribePacket]
    public static void OnRequestSwapPacket(RequestAthleteSwapPacket packet)
    {
        // The swap request is handed to the flow state of the requesting player.
        var state = MatchFlowHandler.Instance.GetStateByTeam(packet.PlayerIndex);

        state.RequestSwap(packet.PlayerIndex, packet.From, packet.To);
    }

    [SubscribePacket]
    public static void OnSwapPacket(OnAthleteSwapPacket packet)
    {
        // Chooses the side by team ID, then finds both slots by athlete ID before the view plays
        // the swap.
        var athletes = packet.Team == Instance.BlueTeam.ID ? Instance.BlueAthletes : Instance.RedAthletes;

        var fromSlot = athletes.Find(slot => slot.GetInfo().ID == packet.From);
        var toSlot = athletes.Find(slot => slot.GetInfo().ID == packet.To);

        Instance.View.RunSwap(fromSlot, toSlot);
    }

    [SubscribePacket]
    public static void OnRunBanpickPacket(RunBanpickPacket a)
    {
        // reset for match
        Instance.ResultPanel.gameObject.SetActive(false);
        // Counts the next set, which also flips the Blue and Red sides. No flow sends this packet:
        // online, CloseMatch's final branch counts the set.
        Instance.Set++;
        // Queued events from the finished set are dropped before ban/pick starts again.
        Instance.Events.Clear();

        // start banpick
        Instance.InitBanpick();
    }

    [SubscribePacket]
    public static void OnMatchGameEnd(MatchGameEndPacket a)
    {
        // Passes the game-end step on to the result panel.
        Instance.ResultPanel.MultiProcess();
    }

    [SubscribePacket]
    public static void OnSwapPacket(SwapAthletePacket packet)
    {
        // Swaps are only taken while that player's flow state is in the Select phase.
        if (MatchFlowHandler.Instance.GetStateByTeam(packet.PlayerIndex).Phase != MatchPhase.Select)
        {
            return;
        }

        var athletes = Store.Global.Get<TeamInfo>(packet.PlayerIndex).Athletes;

        var selectedIndex = athletes.FindIndex(a => a.ID == packet.From);
        var swapIndex = athletes.FindIndex(a => a.ID == packet.To);

        // If either athlete ID is not in the team list, the request is ignored.
        if (selectedIndex < 0 || swapIndex < 0)
        {
            return;
        }

        var tmp = athletes[selectedIndex];
        athletes[selectedIndex] = athletes[swapIndex];
        athletes[swapIndex] = tmp;
    }

    /// <summary>
    /// The single live handler used by every static packet handler; it is set in Start.
    /// </summary>
    private static MatchHandler Instance;
}
