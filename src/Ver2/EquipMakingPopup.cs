/*
 * Popup for starting an equipment making in one slot. Render runs every frame. It shows each
 * material's used count against the owned count, prices any shortfall at (10 - Facility.EquipCost)
 * gold per unit, and shows the expected weeks, the total cost and the current gold. X resets the
 * slot's materials. Apply needs at least one material used and enough gold, then asks for
 * confirmation before starting the making.
 */
using System.Collections.Generic;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Ver2
{
public class EquipMakingPopup : PopupWindow
{
	public InputHandler Input;
	public List<MakingMaterialSlot> Slots;
	public List<I18nLabel> UsedState;
	public List<Text> MaterialCounts;
	public I18nLabel Term;
	public Text Cost;
	public EquipList Equips;
	public Text Gold;

	int Slot;

	void Start()
	{
		Input.BindButton(ButtonType.X, h => FocusStack.Top == GetComponent<CanvasGroup>(), ResetMaterial);
	}

	public void ResetMaterial()
	{
		Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).ResetMaterial(Slot);
	}

	public void Open(int slot)
	{
		// Slot must be set before Open, because OpenInternal renders from today.Makings[Slot].
		Slot = slot;
		Open();
	}

	protected override void OpenInternal()
	{
		base.OpenInternal();
		Render();
	}

	void Render()
	{
		var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
		var materials = today.Materials;
		var making = today.Makings[Slot];

		int money = 0;
		for (int i = 0; i < Slots.Count; i++)
		{
			Slots[i].Init(Slot);
		}
		for (int i = 0; i < UsedState.Count; i++)
		{
			if (making.Used[i] > materials[i])
			{
				UsedState[i].text = "equip.making.count_buy";
			}
			else
			{
				UsedState[i].text = "equip.making.count";
			}
			UsedState[i].SetBuildParam(new Dictionary<string, string>() { { "name", $"item.material.type{i}" } ,{ "count", $"{making.Used[i]}" }, { "buy", $"{making.Used[i] - materials[i]}" } });
			// Only the shortfall is paid for; Max keeps spare materials from lowering the cost.
			// Example: EquipCost 2, used 5, owned 3 gives (10 - 2) * 2 = 16 gold.
			money += (10 - today.Facility.EquipCost) * Mathf.Max(0, making.Used[i] - materials[i]);
		}
		for (int i = 0; i < MaterialCounts.Count; i++)
		{
			MaterialCounts[i].text = $"{today.Materials[i]}";
		}
		Term.SetBuildParam(new Dictionary<string, string>() { { "week", making.ExpectTime.ToString() } });
		Cost.text = money.ToString();
		Gold.text = today.Gold.ToString();
	}

	private void Update()
	{
		Render();
	}

	public void Apply()
	{
		var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
		var materials = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Materials;
		var making = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Makings[Slot];

		int money = 0;
		// Sums the first four Used entries; if all are zero, only the warning is shown.
		if (making.Used[0] + making.Used[1] + making.Used[2] + making.Used[3] == 0)
		{
			Modal.Init("equip.making.warn_material", null, "common.close");
			return;
		}

		for (int i = 0; i < UsedState.Count; i++)
		{
			// Recomputes the same cost as Render, so the gold check matches the shown price.
			money += (10 - today.Facility.EquipCost) * Mathf.Max(0, making.Used[i] - materials[i]);
		}

		if (today.Gold < money)
		{
			Modal.Init("equip.making.warn_gold", null, "common.close");
			return;
		}

		// On confirm, the making starts, EquipList refreshes its making slots, and this popup pops
		// its focus and closes.
		Modal.Init(() =>
		{
			today.StartMaking(Slot);
			Equips.RenderMakings();
			FocusStack.Pop(true);
			Close();

			// On a pad, focus moves to the next making slot's Try object if it exists and is
			// active. Otherwise it falls back to the EquipList element.
			if (InputHandler.IsPad)
			{
				if (Slot + 1 < Equips.Makings.Count && Equips.Makings[Slot + 1].Try.activeSelf)
				{
					InputHandler.Focused = Equips.Makings[Slot + 1].Try;
				}
				else
				{
					Equips.GetComponent<Syvovan.UI.UIElement>().TriggerFocus();
				}
			}
		}, "equip.making.confirm_go", null, "common.yes", null, "common.cancel", null);
	}
}
}
