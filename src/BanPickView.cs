/*
 * Runs the champion ban/pick screen of a match. A turn table for each rule lists, stage by stage,
 * which team acts, which ban slot or athlete index it fills, and whether the turn is a pick. Init
 * resets the counters and builds one slot per champion of the patch, and ChangeState then opens
 * the first turn. Each choice goes through Select: offline it goes straight to RunSelect, online
 * it goes to the server and returns through OnSelect. SelectRoutine records the choice, advances
 * Stage and OrderIndex and reruns the turn setup. The turn setup starts the countdown, the AI
 * chooser or a tutorial, and after the last stage hands off to Handler.InitMatch.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Syvovan;
using Random = UnityEngine.Random;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Task = System.Threading.Tasks.Task;

public class BanPickView : MonoBehaviour
{
	public InputHandler Input;
	public MatchHandler Handler;
	public TutorialHandler Tutorial;
	public Config Config;
	public GameObject BanPickSlot;
	public UIList View;
	public I18nLabel StateLabel;
	public I18nLabel StageLabel;
	public BanPickInfo Info;
	public Image Turn;
	public Sprite BlueTurn;
	public Sprite RedTurn;
	public List<UnityEngine.UI.Button> TagButtons;
	public CanvasGroup BlueGroup;
	public CanvasGroup RedGroup;
	public GameObject BlueArrow;
	public GameObject RedArrow;

	public List<BanSlot> BlueBan;
	public List<BanSlot> RedBan;

	public AudioClip BanSfx;
	public AudioClip PickSfx;

	public GameObject RemainTimePanel;

	public GameObject Bans;
	public Text EventTitle;
	public Text EventDesc;
	public Text TimeLabel;

	public GameObject Phase;
	public I18nLabel PhaseText;
	public GameObject MiddleIndicator;

	/// <summary>
	/// Reads the isPick flag of the current entry, found at Stage-1 because Stage is 1-based. From
	/// the last stage's number onward it reports Pick without indexing the table, so it stays valid
	/// after the final choice has moved Stage past the table.
	/// </summary>
	private BanPickState State => Stage >= Order[Rule].Count ? BanPickState.Pick  :  Order[Rule][Stage-1][OrderIndex].Item3 ? BanPickState.Pick : BanPickState.Ban;

	/// <summary>
	/// Picks made so far by each team, passed to Handler.SelectChampion as the 0-based pick index.
	/// </summary>
	private int BlueCount = 0;
	private int RedCount = 0;

	private int Patch = 0;
	private int Rule = 0;
	/// <summary>
	/// Stage is the 1-based stage number and OrderIndex is the entry inside that stage. Both
	/// advance only in SelectRoutine and reset in Init.
	/// </summary>
	private int Stage = 1;
	private int OrderIndex = 0;

	/// <summary>
	/// Count of finished bans and picks. It is sent with each online select request, and Step+1 is
	/// sent in the flow packet after each turn setup.
	/// </summary>
	private int Step = 0;

	/// <summary>
	/// Names no longer choosable by ban: the daily global ban, every champion of a category-ban
	/// event, and each ban made on this screen.
	/// </summary>
	private List<string> Ban = new List<string>();
	private List<string> BluePick = new List<string>();
	private List<string> RedPick = new List<string>();

	private TeamType PlayerTeam;
	private ChampionCategory NowCategory;

	public bool PlayBanTutorial = false;
	public bool PlayPickTutorial = false;

	/// <summary>
	/// Turn table indexed [rule][stage-1][entry], with tuples of (team, index, isPick). For a ban
	/// the index is the team's BanSlot; for a pick it is the athlete index. A stage with two
	/// entries lets one team choose twice in a row. Rules 0 and 1 use only ban slot 0, rule 2 uses
	/// slots 0 and 1, and rule 3 uses slots 0 to 2, matching the slots Init shows.
	/// </summary>
	private readonly List<List<List<(TeamType, int, bool)>>> Order = new List<List<List<(TeamType, int, bool)>>>{
		// 드래프트
		new List<List<(TeamType, int, bool)>>{
			new List<(TeamType, int, bool)>{(TeamType.Blue, 0, false)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 0, false)},
			new List<(TeamType, int, bool)>{(TeamType.Blue, 0, true)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 0, true)},
			new List<(TeamType, int, bool)>{(TeamType.Blue, 1, true)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 1, true)},
		},
		// 토너먼트
		new List<List<(TeamType, int, bool)>>{
			new List<(TeamType, int, bool)>{(TeamType.Blue, 0, false)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 0, false)},
			new List<(TeamType, int, bool)>{(TeamType.Blue, 0, true)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 0, true), (TeamType.Red, 1, true)},
			new List<(TeamType, int, bool)>{(TeamType.Blue, 1, true), (TeamType.Blue, 2, true)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 2, true)},
		},
		// 리그
		new List<List<(TeamType, int, bool)>>{
			new List<(TeamType, int, bool)>{(TeamType.Blue, 0, false)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 0, false)},
			new List<(TeamType, int, bool)>{(TeamType.Blue, 1, false)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 1, false)},
			new List<(TeamType, int, bool)>{(TeamType.Blue, 0, true)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 0, true), (TeamType.Red, 1, true)},
			new List<(TeamType, int, bool)>{(TeamType.Blue, 1, true)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 2, true)},
			new List<(TeamType, int, bool)>{(TeamType.Blue, 2, true), (TeamType.Blue, 3, true)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 3, true)},
		},
		// 커스텀
		new List<List<(TeamType, int, bool)>>{
			new List<(TeamType, int, bool)>{(TeamType.Blue, 0, false)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 0, false)},
			new List<(TeamType, int, bool)>{(TeamType.Blue, 1, false)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 1, false)},
			new List<(TeamType, int, bool)>{(TeamType.Blue, 0, true)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 0, true), (TeamType.Red, 1, true)},
			new List<(TeamType, int, bool)>{(TeamType.Blue, 1, true)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 2, false)},
			new List<(TeamType, int, bool)>{(TeamType.Blue, 2, false)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 2, true)},
			new List<(TeamType, int, bool)>{(TeamType.Blue, 2, true), (TeamType.Blue, 3, true)},
			new List<(TeamType, int, bool)>{(TeamType.Red, 3, true)},
		}
	};

	/// <summary>
	/// Set in Start; the static packet handler OnSelect forwards each choice to it.
	/// </summary>
	private static BanPickView Instance;

	private void Start()
	{
		Instance = this;
		// LB and RB cycle the champion category. They act only on the local player's turn during
		// the BanPick phase, and only while this screen's CanvasGroup takes input.
		Input.BindButton(ButtonType.LB, h => this.OnMyTeam() && GetComponent<UnityEngine.CanvasGroup>().interactable, this.OnLB);
		Input.BindButton(ButtonType.RB, h => this.OnMyTeam() && GetComponent<UnityEngine.CanvasGroup>().interactable, this.OnRB);
	}

	private TeamType NowTeamType => Order[Rule][Stage-1][OrderIndex].Item1;

	private TeamInfo NowTeam => NowTeamType == TeamType.Blue ? Handler.BlueTeam : Handler.RedTeam;

	/// <summary>
	/// The Stage check comes first so that NowTeam is never read after the last stage, when Stage-1
	/// points past the table.
	/// </summary>
	public bool IsMyTurn() => Stage > Order[Rule].Count ? false : NowTeam.ID == NetworkHandler.PlayerIndex;
	private bool OnMyTeam() => Handler.Phase != MatchPhase.BanPick ? false : IsMyTurn();

	public void OnRB()
	{
		InitSlots(NowCategory.Next());
		GetComponent<Syvovan.UI.UIElement>().TriggerFocus();
	}

	public void OnLB()
	{
		InitSlots(NowCategory.Prev());
		GetComponent<Syvovan.UI.UIElement>().TriggerFocus();
	}


	/// <summary>
	/// Must run before ChangeState. It resets every counter to the first entry, seeds Ban, builds
	/// the slot list and hides the ban slots this rule never fills. Input stays off until
	/// ChangeStateRoutine opens it.
	/// </summary>
	public void Init(MatchSchedule match, int rule, int patch, TeamType playerTeam)
	{
		GetComponent<UnityEngine.CanvasGroup>().interactable = false;

		Patch = patch;
		PlayerTeam = playerTeam;
		Stage = 1;
		BlueCount = 0;
		RedCount = 0;
		OrderIndex = 0;
		Step = 0;

		Rule = rule;

		Ban.Clear();

		if(match.EventMatch != null)
		{
			Bans.SetActive(false);
			EventTitle.gameObject.SetActive(true);
			EventDesc.gameObject.SetActive(true);
			EventTitle.text = "[" + Handler.GetSchedule().EventMatch.GetTitle() + "]";
			EventDesc.text = Handler.GetSchedule().EventMatch.GetDesc();
		}

		var today = Store.Global.Get<TodayData>(0);

		if(today.GlobalBan != null) Ban.Add(today.GlobalBan);

		var champs = Config.Game.GetChampionsByPatch(Patch);

		if(match.EventMatch?.Type == EventMatchType.CategoryBan)
		{
			foreach(var champ in champs)
			{
				if(champ.Category == match.EventMatch.Category) Ban.Add(champ.Name);
			}
		}

		// Builds one slot per champion of the patch; names already in Ban are shown banned from
		// the start.
		View.Init(BanPickSlot, (obj, data) =>
		{
			var view = Config.GetEntityViewInfo(data.Name);
			BanPickSlot s = obj.GetComponent<BanPickSlot>();
			s.Init(this, view, PlayerTeam);
			if(Ban.Contains(data.Name)) s.BanSlot();
		}, champs);

		MiddleIndicator.SetActive(rule == 3);

		BluePick.Clear();
		RedPick.Clear();

		BlueBan[0].Off();
		RedBan[0].Off();

		// Rule 2 and above use a second ban slot, and rule 3 a third. Unused slots are hidden
		// rather than reset.
		if(rule >= 2)
		{
			BlueBan[1].Off();
			RedBan[1].Off();
		}
		else
		{
			BlueBan[1].gameObject.SetActive(false);
			RedBan[1].gameObject.SetActive(false);
		}

		if(rule == 3)
		{
			BlueBan[2].Off();
			RedBan[2].Off();
		}
		else
		{
			BlueBan[2].gameObject.SetActive(false);
			RedBan[2].gameObject.SetActive(false);
		}

		InitSlots(ChampionCategory.Total);

		RebuildHeader();
		InputHandler.Focused = null;
		// Shows the first slot's details so the info panel is filled before anything is focused.
		Focus(View.Data[0].GetComponent<BanPickSlot>());
	}

	public void InitSlots(int categoryInt)
	{
		InitSlots((ChampionCategory)categoryInt);
	}


	public void InitSlots(ChampionCategory category)
	{
		NowCategory = category;

		// Total keeps every champion of the patch; any other category keeps only those whose
		// Category matches it. Slots outside the list are deactivated rather than rebuilt.
		var data = Config.Game.GetChampionsByPatch(Patch).Where(c => NowCategory == ChampionCategory.Total || c.Category == NowCategory).ToList();
		foreach(var slotObj in View.Data)
		{
			var slot = slotObj.GetComponent<BanPickSlot>();
			slotObj.SetActive(data.Find(info => info.Name == slot.GetInfo().Name));
		}

		// The button of the category being shown is disabled to mark it. Buttons 0 to 5 map to
		// Total, Melee, Ranger, Magic, Priest and Assassin.
		foreach(var t in TagButtons) t.interactable = true;

		switch(NowCategory)
		{
			case ChampionCategory.Total: TagButtons[0].interactable = false; break;
			case ChampionCategory.Melee: TagButtons[1].interactable = false; break;
			case ChampionCategory.Ranger: TagButtons[2].interactable = false; break;
			case ChampionCategory.Magic: TagButtons[3].interactable = false; break;
			case ChampionCategory.Priest: TagButtons[4].interactable = false; break;
			case ChampionCategory.Assassin: TagButtons[5].interactable = false; break;
		}

		View.SetY(0);
	}

	public void Focus(BanPickSlot slot)
	{
		var info = slot.GetInfo();
		// The stats shown are the champion's stored patch data after the match rule's UpdatePatch
		// has adjusted them.
		var patchData = Store.Global.Get<ChampionPatch>(0).GetPatch(info.Name);

		patchData = Handler.GetRule().UpdatePatch(Config.Game, patchData);
		Info.Init(slot.GetInfo(), patchData);
	}

	/// <summary>
	/// Offline the choice applies at once. Online, only a request with the champion name and the
	/// current Step is sent, and the choice applies when OnSelect receives the server's
	/// OnBanPickPacket.
	/// </summary>
	public void Select(int team, BanPickSlot slot)
	{
		if(!NetworkHandler.Instance.State.IsInGame())
		{
			RunSelect(team, slot);
			return;
		}
		NetworkHandler.Instance.SendToServer(new BanPickRequestPacket{ ChampionID=slot.GetInfo().Name, Step=Step});
	}

	public void RunSelect(int team, BanPickSlot slot)
	{
		// Ignores a choice from a team whose turn it is not, and a slot whose Selected flag is
		// already set.
		if(NowTeam.ID != team || slot.Selected) return;

		StartCoroutine(SelectRoutine(slot));
	}

	public void RunSelect(int team, string champ)
	{
		var slotObj = View.Data.Find(obj => obj.GetComponent<BanPickSlot>().GetInfo().Name == champ);
		RunSelect(team, slotObj.GetComponent<BanPickSlot>());
	}

	public void Select(int team, string champ)
	{
		var slotObj = View.Data.Find(obj => obj.GetComponent<BanPickSlot>().GetInfo().Name == champ);
		Select(team, slotObj.GetComponent<BanPickSlot>());
	}

	[SubscribePacket]
	public static void OnSelect(OnBanPickPacket packet)
	{
		Instance.RunSelect(packet.Team, packet.ChampionID);
	}

	private IEnumerator RunningTimeRoutine = null;

	/// <summary>
	/// Stops the countdown first so it cannot fire RandomSelect for a turn already being taken.
	/// Input is then closed for the length of the animation.
	/// </summary>
	private IEnumerator SelectRoutine(BanPickSlot slot)
	{
		if(RunningTimeRoutine != null)
		{
			StopCoroutine(RunningTimeRoutine);
			RunningTimeRoutine = null;
		}
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
		GetComponent<UnityEngine.CanvasGroup>().interactable = false;

		var rect = slot.GetComponent<RectTransform>();
		// Scrolls the list so the chosen slot is in view, from its top edge down to its bottom
		// edge.
		var y = -rect.anchoredPosition.y + rect.rect.height;
		View.AdjustY(-rect.anchoredPosition.y, y);


		if(State == BanPickState.Ban)
		{
			Ban.Add(slot.GetInfo().Name);
			AudioHandler.PlayOneShot(BanSfx, .65f);
			yield return slot.BanRoutine();

			Handler.BanChampion(NowTeamType, slot.GetInfo().Name);
		}
		else
		{
			if(NowTeamType == TeamType.Blue)
			{
				BluePick.Add(slot.GetInfo().Name);
				AudioHandler.PlayOneShot(PickSfx, 1.6f);
				// BluePick.Count is 1-based here, so the first pick passes 1. BlueCount, given to
				// Handler, is 0-based and grows afterwards; RedPick and RedCount below work the
				// same way.
				yield return slot.BluePickRoutine(BluePick.Count);

				Handler.SelectChampion(NowTeamType, BlueCount, slot.GetInfo().Name);
				BlueCount++;
			}
			else
			{
				RedPick.Add(slot.GetInfo().Name);
				AudioHandler.PlayOneShot(PickSfx, 1.6f);
				yield return slot.RedPickRoutine(RedPick.Count);

				Handler.SelectChampion(NowTeamType, RedCount, slot.GetInfo().Name);
				RedCount++;
			}
		}

		Step++;

		// Example: in rule 1, stage 4 holds two Red picks. After the first, OrderIndex becomes 1
		// and the stage stays. After the second, OrderIndex equals the stage's count of 2, so
		// Stage becomes 5 and OrderIndex returns to 0.
		OrderIndex++;
		if(OrderIndex == Order[Rule][Stage-1].Count)
		{
			Stage++;
			OrderIndex = 0;
		}
		// Sets up the turn for the new entry and then reports the new step.
		yield return ChangeStateWithReadyRoutine();
	}

	IEnumerator BanPickPhaseView()
	{
		// Shows a banner only at the first entry of a stage whose ban/pick kind differs from the
		// stage before, and never from the last stage's number onward. Example: in rule 0, stage 3
		// follows Red's ban with Blue's pick, so a banner shows. Stage 2 follows a ban with
		// another ban, so none shows.
		if(Stage >= Order[Rule].Count) yield break;
		if(OrderIndex != 0 || (Stage != 1 && Order[Rule][Stage-2].Last().Item3 == Order[Rule][Stage-1][0].Item3)) yield break;

		Phase.SetActive(true);
		Phase.GetComponent<Image>().color = new Color(0, 0, 0, 0);
		PhaseText.transform.localPosition = new Vector3(-640, 0, 0);

		// The label is taken from the entry at index Stage, which is the stage after the one at
		// Stage-1.
		if(Order[Rule][Stage][0].Item3)
		{
			PhaseText.text = "match.phase.pick";
		}
		else
		{
			PhaseText.text = "match.phase.ban";
		}

		// Fades the overlay to 0.7 alpha, slides the text in from -640 to 0, holds 0.8 s, slides
		// it out to 640 and fades back. The whole banner takes about 1.9 s.
		yield return UIAnimations.Ease(0, 0.7f, EasingFunction.Ease.EaseOutExpo, 0.1f,
			alpha =>
			{
				Phase.GetComponent<Image>().color = new Color(0, 0, 0, alpha);
			}
		);

		yield return UIAnimations.Ease(-640, 0, EasingFunction.Ease.EaseOutQuad, 0.3f,
			x =>
			{
				PhaseText.transform.localPosition = new Vector3(x, 0, 0);
			}
		);
		yield return new WaitForSeconds(0.8f);
		yield return UIAnimations.Ease(0, 640, EasingFunction.Ease.EaseOutQuad, 0.3f,
			x =>
			{
				PhaseText.transform.localPosition = new Vector3(x, 0, 0);
			}
		);
		yield return UIAnimations.Ease(0.7f, 0, EasingFunction.Ease.EaseOutExpo, 0.1f,
			alpha =>
			{
				Phase.GetComponent<Image>().color = new Color(0, 0, 0, alpha);
			}
		);
		yield return new WaitForSeconds(0.3f);
		Phase.SetActive(false);

	}

	private void Update()
	{
        // Each frame, whatever slot the list has selected drives the info panel.
        if(View.Selected && View.Selected.GetComponent<BanPickSlot>())
        {
            Focus(View.Selected.GetComponent<BanPickSlot>());
        }
	}

    void LateUpdate()
	{
		// HACK : 스크롤 버그 수정
		var scroll = View.GetComponentInChildren<Scrollbar>();
		if(scroll)
		{
			// Scrollbar values from 0.55 up to just below 0.95 snap to 0, and values from just
			// above 0.05 up to 0.45 snap to 1. For example, 0.7 becomes 0 and 0.3 becomes 1.
			// Values near either end, or strictly between 0.45 and 0.55, are left alone.
			if(scroll.value >= 0.55f && scroll.value < 0.95f)
			{
				scroll.value = 0f;
			}

			if(scroll.value <= 0.45f && scroll.value > 0.05f)
			{
				scroll.value = 1f;
			}
		}
	}
#region EventRoutine

	
	/// <summary>
	/// The header shows whose turn it is. The help text is the plain ban/pick key when the acting
	/// team is the player's, and a colour-specific key otherwise. The stage label receives the
	/// 1-based stage and the rule's stage count.
	/// </summary>
	private void RebuildHeader()
	{
		if(NowTeamType == TeamType.Blue)
		{
			Turn.sprite = BlueTurn;

			BlueArrow.SetActive(true);

			RedArrow.SetActive(false);

			if(PlayerTeam == TeamType.Blue)
			{
				StateLabel.text = State == BanPickState.Ban ? "match.ban_pick.help.ban" : "match.ban_pick.help.pick";
			}
			else
			{
				StateLabel.text = State == BanPickState.Ban ? "match.ban_pick.help.blue_ban" : "match.ban_pick.help.blue_pick";
			}
		}
		else
		{
			Turn.sprite = RedTurn;

			BlueArrow.SetActive(false);
			RedArrow.SetActive(true);

			if(PlayerTeam == TeamType.Red)
			{
				StateLabel.text = State == BanPickState.Ban ? "match.ban_pick.help.ban" : "match.ban_pick.help.pick";
			}
			else
			{
				StateLabel.text = State == BanPickState.Ban ? "match.ban_pick.help.red_ban" : "match.ban_pick.help.red_pick";
			}
		}

		if(State == BanPickState.Ban)
		{
			StageLabel.text = "match.ban_pick.stage.ban";
			StageLabel.SetBuildParam(new Dictionary<string, string> {
				{ "stage", Stage.ToString() },
				{ "total", Order[Rule].Count.ToString() }
			});
		}
		else
		{
			StageLabel.text = "match.ban_pick.stage.pick";
			StageLabel.SetBuildParam(new Dictionary<string, string> {
				{ "stage", Stage.ToString() },
				{ "total", Order[Rule].Count.ToString() }
			});
		}
	}

	private IEnumerator ChangeStateRoutine()
	{
		var group = GetComponent<CanvasGroup>();
		RemainTimePanel.SetActive(false);

		if(RunningTimeRoutine != null)
		{
			StopCoroutine(RunningTimeRoutine);
			RunningTimeRoutine = null;
		}

		// Past the last stage, input is closed, every athlete shrinks, and Complete hands over to
		// the match.
		if(Stage > Order[Rule].Count)
		{
			BlueGroup.interactable = false;
			RedGroup.interactable = false;
			GetComponent<CanvasGroup>().interactable = false;
			foreach(var athlete in Handler.BlueAthletes) athlete.TurnSmall();
			foreach(var athlete in Handler.RedAthletes) athlete.TurnSmall();
			yield return Complete();
			yield break;
		}

		// True at the first entry of a stage. The athlete enlargement and the category reset
		// happen only then, not on a stage's second entry.
		bool turnChanged = OrderIndex == 0;

		// Turn
		if(State == BanPickState.Ban)
		{
			// Highlights the ban slot that the current entry will fill.
			if(NowTeamType == TeamType.Blue)
			{
				BlueBan[Order[Rule][Stage-1][OrderIndex].Item2].OnTurn();
			}
			else
			{
				RedBan[Order[Rule][Stage-1][OrderIndex].Item2].OnTurn();
			}
		}

		if(Stage > 1)
		{
			// If the previous stage was a pick stage, as decided by its first entry, its athletes
			// shrink back.
			if(Order[Rule][Stage-2][0].Item3)
			{
				foreach(var (team, idx, _) in Order[Rule][Stage-2])
				{
					if(team == TeamType.Blue) Handler.BlueAthletes[idx].TurnSmall();
					else Handler.RedAthletes[idx].TurnSmall();
				}
			}
		}

		if(State == BanPickState.Pick && turnChanged)
		{
			foreach(var (team, idx, _) in Order[Rule][Stage-1])
			{
				if(team == TeamType.Blue) Handler.BlueAthletes[idx].TurnLarge();
				else Handler.RedAthletes[idx].TurnLarge();
			}
		}

		RebuildHeader();

		yield return BanPickPhaseView();

		// The turn's choices open once its banner has run: a choice made during the banner would leave this
		// routine going on with the next turn (the AI's, which it would then choose twice).
		group.interactable = true;
		Bans.SetActive(Handler.GetSchedule().EventMatch == null);

		// Countdown length is the stored BanpickTime (0 if none), fixed at 30 s online and set to
		// 0 for event matches, where no timer runs.
		var time = Store.Global.Get<GamePlusData>(0)?.BanpickTime ?? 0;

		if(NetworkHandler.Instance.State.IsInGame())
		{
			time = 30;
		}

		if(Handler.GetSchedule().EventMatch != null)
		{
			time = 0;
			Bans.SetActive(false);
		}

		if(turnChanged) InitSlots(ChampionCategory.Total);

		// On another team's turn, the AI chooses when there is no connection. When connected,
		// input stays closed and the choice arrives by packet.
		if(NowTeam.ID != NetworkHandler.PlayerIndex)
		{
			if(GameObject.FindGameObjectWithTag("NetworkHandler").GetComponent<NetworkHandler>().State == NetworkConnectState.None)
			{
				StartCoroutine(AutoSelect());
			}
			else
			{
				GetComponent<CanvasGroup>().interactable = false;
			}

		}
		else if(InputHandler.IsPad)
		{
			// On a pad, focus goes to the first visible slot.
			InputHandler.Focused = View.Data.Find(d => d.activeSelf);
		}

		// Online the timer runs on every turn; offline it runs only on the player's turn.
		if(IsMyTurn() || NetworkHandler.Instance.State.IsInGame())
		{
			if(time > 0)
			{
				Bans.SetActive(false);

				if(RunningTimeRoutine != null)
				{
					StopCoroutine(RunningTimeRoutine);
					RunningTimeRoutine = null;
				}

				RunningTimeRoutine = TimeRoutine(time);

				StartCoroutine(RunningTimeRoutine);
			}
		}

		// On the player's turn each tutorial plays once for bans and once for picks, unless
		// IsPlayTutorial is set. Input stays closed until the tutorial's callback runs.
		if(Store.Global.Get<TodayData>(0).IsPlayTutorial || !IsMyTurn()) yield break;

		View.GetComponent<ScrollRect>().enabled = true;
		// Tutorial
		if(State == BanPickState.Ban && !PlayBanTutorial)
		{
			group.interactable = false;
			Tutorial.Ban(() =>
			{
				group.interactable = true;
				PlayBanTutorial = true;
			});
		}
		else if(State == BanPickState.Pick && !PlayPickTutorial)
		{
			group.interactable = false;
			Tutorial.Pick(() =>
			{
				group.interactable = true;
				PlayPickTutorial = true;
			});
		}
	}

	public void ChangeState()
	{
		StartCoroutine(ChangeStateWithReadyRoutine());
	}

	private IEnumerator ChangeStateWithReadyRoutine()
	{
		yield return ChangeStateRoutine();

		// Runs only after the turn setup ends, so the reported step is Step+1. It is 1 after the
		// first ChangeState and 2 after the first selection.
		NetworkHandler.Instance.SendToServer(new MatchFlowProcessPacket(){ Step=(MatchFlowStep.Banpick, Step+1)});
	}

	private IEnumerator TimeRoutine(int sec)
	{
		Bans.SetActive(false);
		RemainTimePanel.SetActive(true);
		// Counts sec down to -1 inclusive and shows 0 for the last two ticks. With 30 it shows 30
		// to 0, then 0 again, about 32 s before RandomSelect runs.
		while(sec >= -1)
		{
			TimeLabel.text = $"{Mathf.Max(sec, 0)}";
			yield return new WaitForSeconds(1);
			sec--;
		}
		RandomSelect();
	}

	private void RandomSelect()
	{
		// Chooses among slots whose Selected flag is false; online, nothing is chosen here.
		var list = View.Data.Where(d => !d.GetComponent<BanPickSlot>().Selected).ToList();

		if(!NetworkHandler.Instance.State.IsInGame())
			Select(NowTeam.ID, list.RandomSelect(default(UnityRandom)).GetComponent<BanPickSlot>());
	}

	private IEnumerator Complete()
	{
		// Waits 2 s after the last choice before calling Handler.InitMatch.
		yield return new WaitForSeconds(2);

		Handler.InitMatch();
	}
#endregion

	private IEnumerator AutoSelect()
	{
		GetComponent<CanvasGroup>().interactable = false;

		while(Handler.Phase != MatchPhase.BanPick) yield return null;

		// Times the AI's choice so that a turn takes at least 2 s. If AutoBan or AutoPick returns
		// after 0.5 s, a further 1.5 s is waited.
		Stopwatch stopwatch = new Stopwatch();
		stopwatch.Start();

		var name = "";

		if(State == BanPickState.Ban)
		{
			var task = Handler.AutoBan(NowTeamType);
			yield return task;
			name = task.Result;
		}
		else
		{
			var task = Handler.AutoPick(NowTeamType);
			yield return task;
			name = task.Result;
		}

		stopwatch.Stop();

		var second = (float)stopwatch.Elapsed.TotalSeconds;

		if(second <= 2) yield return new WaitForSeconds(2 - second);

		// Goes through Select, so the AI's choice follows the same offline/online path as a
		// player's.
		var champSlot = View.Data.Find(s => s.GetComponent<BanPickSlot>().GetInfo().Name == name);

		Select(NowTeam.ID, champSlot.GetComponent<BanPickSlot>());
	}

	public void ApplyBan(EntityViewInfo entityViewInfo)
	{
		// Fills the ban slot named by the current entry's team and index with the given champion
		// view.
		var data = Order[Rule][Stage-1][OrderIndex];
		BanSlot slot;
		if(data.Item1 == TeamType.Blue)
		{
			slot = BlueBan[data.Item2];
		}
		else
		{
			slot = RedBan[data.Item2];
		}

		slot.Init(entityViewInfo);
	}
}
