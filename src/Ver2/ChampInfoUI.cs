/*
 * Champion list popup filtered by category. InitSlots rebuilds the UIList with one ChampInfoSlot
 * per champion of today's patch. A champion is listed when NowCategory is Total or matches the
 * champion's category, and the tab button of the active category is disabled. LB/RB cycle through
 * Total, Melee, Ranger, Magic, Priest, Assassin with wrap-around, and ChangeCategory sets a
 * category directly. Each open redraws with the last category used.
 */
using System.Collections.Generic;
using System.Linq;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;
using Ver2;

namespace Ver2
{
public class ChampInfoUI : PopupWindow
{
	public Config Config;
	public List<Button> TagButtons;
	public InputHandler Input;
	public ChampDetailInfoUI Detail;

	public UIList View;
	public GameObject SlotPrefab;

	void Start()
	{
		// These bindings fire only while this popup's CanvasGroup is on top of the FocusStack, so
		// LB/RB do not switch categories here while the detail popup is pushed above it.
		Input.BindButton(ButtonType.LB, h => FocusStack.Top == GetComponent<CanvasGroup>(), OnLB);
		Input.BindButton(ButtonType.RB, h => FocusStack.Top == GetComponent<CanvasGroup>(), OnRB);
	}

	public void OpenDetail(ChampionInfo info)
	{
		Detail.Open(info);
	}

	ChampionCategory NowCategory;
	void OnRB()
	{
		switch (NowCategory)
		{
			case ChampionCategory.Total: NowCategory = ChampionCategory.Melee; break;
			case ChampionCategory.Melee: NowCategory = ChampionCategory.Ranger; break;
			case ChampionCategory.Ranger: NowCategory = ChampionCategory.Magic; break;
			case ChampionCategory.Magic: NowCategory = ChampionCategory.Priest; break;
			case ChampionCategory.Priest: NowCategory = ChampionCategory.Assassin; break;
			case ChampionCategory.Assassin: NowCategory = ChampionCategory.Total; break;
		}
		InitSlots(NowCategory);
		// Focus is triggered again after the slots are rebuilt.
		GetComponent<UIElement>().TriggerFocus();
	}

	void OnLB()
	{
		switch (NowCategory)
		{
			case ChampionCategory.Total: NowCategory = ChampionCategory.Assassin; break;
			case ChampionCategory.Melee: NowCategory = ChampionCategory.Total; break;
			case ChampionCategory.Ranger: NowCategory = ChampionCategory.Melee; break;
			case ChampionCategory.Magic: NowCategory = ChampionCategory.Ranger; break;
			case ChampionCategory.Priest: NowCategory = ChampionCategory.Magic; break;
			case ChampionCategory.Assassin: NowCategory = ChampionCategory.Priest; break;
		}
		InitSlots(NowCategory);
		GetComponent<UIElement>().TriggerFocus();
	}

	/// <summary>
	/// The int is cast straight to ChampionCategory, so callers pass the enum's numeric value.
	/// </summary>
	public void ChangeCategory(int category)
	{
		InitSlots((ChampionCategory)category);
	}

	void InitSlots(ChampionCategory category)
	{
		int patch = Store.Global.Get<TodayData>(0).Patch;
		NowCategory = category;
		// NowCategory is assigned before this filter runs, so the lambda sees the new category.
		var champs = Config.Game.GetChampionsByPatch(patch).Where(c => NowCategory == ChampionCategory.Total || c.Category == NowCategory).ToList();
		View.Init(SlotPrefab, (obj, data) =>
		{
			obj.GetComponent<ChampInfoSlot>().Init(this, data);
		}, champs);
		View.FitHeight();

		foreach (var button in TagButtons)
		{
			button.interactable = true;
		}
		// TagButtons are indexed 0 to 5 in the same order as the LB/RB cycle. This needs at least
		// six buttons.
		switch (NowCategory)
		{
			case ChampionCategory.Total: TagButtons[0].interactable = false; break;
			case ChampionCategory.Melee: TagButtons[1].interactable = false; break;
			case ChampionCategory.Ranger: TagButtons[2].interactable = false; break;
			case ChampionCategory.Magic: TagButtons[3].interactable = false; break;
			case ChampionCategory.Priest: TagButtons[4].interactable = false; break;
			case ChampionCategory.Assassin: TagButtons[5].interactable = false; break;
		}
	}

	protected override void OpenInternal()
	{
		InitSlots(NowCategory);
	}
}
}
