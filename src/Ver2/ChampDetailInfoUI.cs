/*
 * Shows one champion's stats, skills and competition statistics in a popup. Open pushes the
 * popup's CanvasGroup on the FocusStack and, on first use only, builds the list of competitions
 * whose Teams include the TeamInfo stored at index 0. It then selects the last competition and
 * calls Init. Init fills the fixed labels, fills the patch-adjusted numbers through Init(info,
 * patch) and finishes with InitStat for the competition statistics. Pad bindings change the shown
 * data: LB/RB step through today's patch champions, LT/RT step through competitions, and X
 * switches between base and patched values. Selected, Competitions and CompetitionIndex are the
 * state these handlers share.
 */
using System.Collections.Generic;
using System.Linq;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;
using Ver2;

namespace Ver2
{
public class ChampDetailInfoUI : PopupWindow
{
	public Config Config;
	public UILayoutConfig Layout;
	public InputHandler Input;

	ChampionInfo Selected;

	public I18nLabel Header;
	public Image Face;
	public I18nLabel Category;
	public I18nLabel Name;
	public I18nLabel Desc;

	public Text Attack;
	public Text AttackSpeed;
	public Text Range;
	public Text Defence;
	public Text Hp;
	public Text MoveSpeed;

	public I18nLabel SkillCool;
	public I18nLabel SkillDesc;
	public I18nLabel UltDesc;
	public I18nLabel UltCool;

	public I18nLabel StatDesc;
	public I18nLabel SeasonDesc;
	public Text Match;
	public I18nLabel BanpickRate;
	public I18nLabel WinRate;
	public Text Rate;
	public Text Deal;
	public Text Tank;
	public Text Heal;

	public UIHover ToggleButton;
	public I18nLabel ToggleButtonText;

	public Image SkillIcon;
	public Image UltIcon;

	/// <summary>
	/// Built once, on the first Open, and reused by every later open; NonSerialized keeps Unity
	/// from saving it with the component.
	/// </summary>
	[System.NonSerialized]
	List<Competition> Competitions;
	/// <summary>
	/// Position in Competitions: Open sets it to the last entry, and OnLT/OnRT keep it between 0
	/// and Count - 1.
	/// </summary>
	int CompetitionIndex;

	public List<GameObject> Lefts;
	public List<GameObject> Rights;

	void Start()
	{
		Input.BindButton(ButtonType.LB, 0, OnLeft);
		Input.BindButton(ButtonType.RB, 0, OnRight);
		Input.BindButton(ButtonType.LT, 0, OnLT);
		Input.BindButton(ButtonType.RT, 0, OnRT);
		Input.BindButton(ButtonType.X, 0, ToggleState);
	}

	public bool ViewDefault;
	public void Open(ChampionInfo info)
	{
		FocusStack.Push(GetComponent<CanvasGroup>(), true);
		ViewDefault = false;
		// Cached query, so competitions added to the store after the first Open are not picked up.
		if (Competitions == null)
		{
			Competitions = Store.Global.Query<Competition>((Competition c) =>
			{
				return c.Teams.Contains(Store.Global.Get<TeamInfo>(0));
			});
		}
		// Every open starts on the last competition in the list.
		CompetitionIndex = Competitions.Count - 1;
		Init(info);
	}

	/// <summary>
	/// ViewDefault true shows unpatched values built from a fresh PatchData(info.Name); false shows
	/// the stored patch. Either way the currently selected champion is redrawn.
	/// </summary>
	public void ToggleState()
	{
		ViewDefault = !ViewDefault;
		Init(Selected);
	}
	void Init(ChampionInfo info)
	{
		Selected = info;
		Category.text = info.Category.ToKey();
		Header.SetBuildParam(new Dictionary<string, string>() { { "name", info.NameKey } });

		// The button's focused look follows ViewDefault, while the label shows the key of the
		// other view.
		ToggleButton.Focused = ViewDefault;
		if (!ViewDefault)
		{
			ToggleButtonText.text = "champion_info.detail.view_default";
		}
		else
		{
			ToggleButtonText.text = "champion_info.detail.view_now";
		}

		Face.sprite = Config.GetEntityViewInfo(info.Name).Face;
		Face.SetNativeSize();
		// The face is shown at twice its native size. ChampInfoSlot uses half of these offsets at
		// native size for the same framing.
		Face.GetComponent<RectTransform>().sizeDelta *= 2;
		if (info.Name == "Ogre")
		{
			Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 8);
		}
		else if (info.Name == "Werewolf")
		{
			Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(-6, -16);
		}
		else
		{
			Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -16);
		}
		Name.text = info.NameKey;
		Desc.text = info.DescKey;

		// The stored patch is fetched even when ViewDefault replaces it with a default PatchData.
		var store = Store.Global.Get<ChampionPatch>(0);
		var patch = store.GetPatch(info.Name);
		if (ViewDefault)
		{
			Init(info, new PatchData(info.Name));
		}
		else
		{
			Init(info, patch);
		}

		SkillDesc.text = info.SkillDescKey;
		UltDesc.text = info.UltDescKey;
		if (info.Attribute.IsPassiveUlt)
		{
			UltCool.text = "match.ult_passive";
		}
		else
		{
			UltCool.text = "match.ult_cool";
		}
		SkillIcon.sprite = info.Attribute.SkillIcon;
		UltIcon.sprite = info.Attribute.UltIcon;

		InitStat();
	}

	/// <summary>
	/// Picks the colour for a before/after pair: RankWin when now &gt; pre, White when they are
	/// equal, WarnRed when now &lt; pre. Example: patch.AttackSpeed = 5 gives GetColor(0, -5),
	/// which is red, because more frames means slower attacks.
	/// </summary>
	Color GetColor(int pre, int now)
	{
		Color up = Layout.GetColor("RankWin");
		Color same = Layout.GetColor("White");
		Color down = Layout.GetColor("WarnRed");

		if (pre < now)
			return up;
		if (pre == now)
			return same;
		return down;
	}

	void Init(ChampionInfo info, PatchData patch)
	{
		// When the plain "BaseAttack" action is falsy, the first entry of the ActionSwitch of that
		// name is used instead.
		Action action = info.GetAction("BaseAttack");
		if (!action)
		{
			action = info.GetAction<ActionSwitch>("BaseAttack").Actions[0];
		}
		// Attack time in seconds is (EndFrame + Delay + patch frames) / FPS, and it is then
		// inverted to attacks per second. Example: 40 + 20 + 0 frames at 60 fps gives 1 s, shown
		// as "1.00".
		float attackSpeed = (action.EndFrame + action.Delay + patch.AttackSpeed) * 1f / Config.Game.Setting.FramePerSecond;
		attackSpeed = 1f / attackSpeed;

		// Range comes from the first effect on the attack action that implements IRange.
		int range = (action.Effects.Find(e => e is IRange) as IRange).GetEffectRange();
		MoveEffect moveEffect = info.GetAction("Move").Effects.Find(e => e is MoveEffect) as MoveEffect;
		// Skill cooldown in seconds is the Skill action's Delay plus patch.SkillCool, both in
		// frames, divided by FPS. A champion with no Skill action starts from 0.
		float skillTime = (info.GetAction("Skill") ? info.GetAction("Skill").Delay : 0) * 1f / Config.Game.Setting.FramePerSecond;
		skillTime += patch.SkillCool * 1f / Config.Game.Setting.FramePerSecond;

		// Shows the larger of patched physical and magical attack. The colour compares it with the
		// larger of the unpatched values.
		int attack = Mathf.Max(info.Attack + patch.Attack, info.Magic + patch.Magic);
		int defence = info.Defence + patch.Defence;
		int hp = info.MaxHp + patch.MaxHp;

		// Attack and HP are shown divided by 10 with integer division, so 125 shows as "12".
		// Defence is shown as is.
		Attack.text = $"{attack / 10}";
		Attack.color = GetColor(Mathf.Max(info.Attack, info.Magic), attack);
		AttackSpeed.text = attackSpeed.ToString("0.00");
		AttackSpeed.color = GetColor(0, -patch.AttackSpeed);
		Range.text = range.ToString();
		Defence.text = $"{defence}";
		Defence.color = GetColor(info.Defence, defence);
		Hp.text = $"{hp / 10}";
		Hp.color = GetColor(info.MaxHp, hp);
		MoveSpeed.text = moveEffect.Speed.ToString();
		// Without a Skill action, the label reuses the passive-ult key.
		if (info.GetAction("Skill"))
		{
			SkillCool.text = "champion_info.detail.skill_cool";
		}
		else
		{
			SkillCool.text = "match.ult_passive";
		}
		// The colour is passed as an "#RRGGBB" string. A negative SkillCool (a shorter cooldown)
		// gets the RankWin colour.
		SkillCool.SetBuildParam(new Dictionary<string, string>() { { "color", $"#{ColorUtility.ToHtmlStringRGB(GetColor(0, -patch.SkillCool))}" }, { "time", skillTime.ToString("0.0") } });
	}

	/// <summary>
	/// Fills the statistics for Competitions[CompetitionIndex] from the single
	/// CompetitionChampionStat whose Competition matches it. It then hides the left arrows on the
	/// first competition and the right arrows on the last one.
	/// </summary>
	void InitStat()
	{
		SeasonDesc.SetBuildParam(new Dictionary<string, string>() { { "season", Competitions[CompetitionIndex].Season.ToString() }, { "league", Competitions[CompetitionIndex].Info.Name } });
		var stat = Store.Global.QuerySingle<CompetitionChampionStat>((CompetitionChampionStat s) => s.Competition == Competitions[CompetitionIndex]).GetStat(Selected.Name);
		Match.text = stat.GameCount.ToString();
		// Rates are fractions shown as percentages with one decimal: 0.425 becomes "42.5".
		BanpickRate.SetBuildParam(new Dictionary<string, string>() { { "value", $"{stat.BanpickRate * 100:0.0}" }, { "ban", stat.BanCount.ToString() }, { "pick", stat.PickCount.ToString() } });
		WinRate.SetBuildParam(new Dictionary<string, string>() { { "value", $"{stat.WinRate * 100:0.0}" }, { "win", stat.WinCount.ToString() }, { "lose", stat.LoseCount.ToString() } });
		Rate.text = $"{stat.Rate:0.00}:1";
		Deal.text = stat.AverDeal.ToString("0");
		Tank.text = stat.AverTank.ToString("0");
		Heal.text = stat.AverHeal.ToString("0");

		foreach (var left in Lefts)
		{
			left.SetActive(CompetitionIndex != 0);
		}
		foreach (var right in Rights)
		{
			right.SetActive(CompetitionIndex != Competitions.Count - 1);
		}
	}

	/// <summary>
	/// Moves to the previous champion in today's patch list and wraps around. With 10 champions,
	/// index 0 becomes (0 + 9) % 10 = 9.
	/// </summary>
	public void OnLeft()
	{
		int patch = Store.Global.Get<TodayData>(0).Patch;
		var all = Config.Game.GetChampionsByPatch(patch);
		int now = (all.FindIndex(info => info == Selected) + all.Count - 1) % all.Count;
		if (now < 0)
		{
			now += all.Count;
		}
		Init(all[now]);
	}

	/// <summary>
	/// Moves to the next champion and wraps around, so the last index goes to 0. A Selected that is
	/// not in the list (FindIndex -1) also goes to 0.
	/// </summary>
	public void OnRight()
	{
		int patch = Store.Global.Get<TodayData>(0).Patch;
		var all = Config.Game.GetChampionsByPatch(patch);
		int now = (all.FindIndex(info => info == Selected) + 1) % all.Count;
		Init(all[now]);
	}

	/// <summary>
	/// Only the competition statistics are redrawn. Champion values stay as they are.
	/// </summary>
	public void OnLT()
	{
		if (CompetitionIndex == 0)
		{
			return;
		}

		CompetitionIndex--;
		InitStat();
	}

	public void OnRT()
	{
		if (CompetitionIndex == Competitions.Count - 1)
		{
			return;
		}

		CompetitionIndex++;
		InitStat();
	}
}
}
