/*
 * Equipment panel showing the equipped item per slot, material counts, making slots and buff
 * totals. OpenInternal initialises each EquipSlot with today's equipped item, renders the makings
 * and writes the attack and defence buffs. Update rewrites the buff texts every frame.
 * EquipMakingPopup calls RenderMakings after starting a making.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ver2;

namespace Ver2
{
public class EquipList : PopupWindow
{
	public List<EquipSlot> Slots;
	public List<EquipMakingSlot> Makings;
	public List<I18nLabel> MaterialCounts;
	public Text Attack;
	public Text Defence;

	public void RenderMakings()
	{
		var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
		// MaterialCounts[i] shows today.Materials[i], so there should be no more labels than
		// material entries.
		for (int i = 0; i < MaterialCounts.Count; i++)
		{
			var label = MaterialCounts[i];
			label.SetBuildParam(new Dictionary<string, string>()
			{
				{ "value", today.Materials[i].ToString() }
			});
		}

		foreach (var make in Makings)
		{
			make.Render();
		}
	}

	protected override void OpenInternal()
	{
		TodayData today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
		for (int i = 0; i < Slots.Count; i++)
		{
			Slots[i].Init(i, today.Equip[i]);
		}
		RenderMakings();

		Attack.text = $"+{today.Buffs.GetAttackBuff()}";
		Defence.text = $"+{today.Buffs.GetDefenceBuff()}";
	}

	private void Update()
	{
		TodayData today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
		Attack.text = $"+{today.Buffs.GetAttackBuff()}";
		Defence.text = $"+{today.Buffs.GetDefenceBuff()}";
	}
}
}
