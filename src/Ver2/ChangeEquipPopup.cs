/*
 * Popup for choosing the equipped item of one type. Open stores the type, renders the list and
 * previews the equipped item, then pushes focus and scrolls to the top. Render lists every item of
 * the type with owned items first, then refreshes the equipped panel and the matching EquipList
 * slot. ChangeEquipSlot calls Render again after a click. Update reloads the preview whenever the
 * highlighted slot in View changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
public class ChangeEquipPopup : PopupWindow
{
	public Config Config;
	public UILayoutConfig Layout;
	public UIList View;
	public GameObject SlotPrefab;
	int Type;

	public I18nLabel EquipName;
	public Text EquipDesc;
	public I18nLabel EquipCond;

	public I18nLabel ViewName;
	public Text ViewDesc;
	public I18nLabel ViewCond;

	public GameObject Locked;

	public EquipList Equips;

	public void Open(int type)
	{
		Type = type;
		Render();

		var item = Config.Items[Type][Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Equip[Type]];
		UpdateView(item);

		FocusStack.Push(GetComponent<CanvasGroup>(), true);
		View.SetY(0);
	}

	public void Render()
	{
		List<int> indexes = new List<int>();
		for (int i = 0; i < Config.Items[Type].Count; i++)
		{
			indexes.Add(i);
		}

		var hasIndexes = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Items[Type];
		// Owned items get 100000 subtracted from their sort key, so they come first while keeping
		// Order inside each group. Example: owned Order 5 gives -99995, unowned Order 1 gives 1.
		indexes = indexes.OrderBy(x => Config.Items[Type][x].Order - (hasIndexes.Contains(x) ? 100000 : 0)).ToList();
		View.UpdateData(SlotPrefab, (obj, data) =>
		{
			obj.GetComponent<ChangeEquipSlot>().Init(this, Type, data);
		}, indexes, 0);

		{
			var equip = Config.Items[Type][Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Equip[Type]];
			EquipName.text = equip.Key;
			EquipName.color = Layout.GetColor($"ItemLevel{equip.Level}");
			EquipDesc.text = equip.Desc;
			EquipCond.SetBuildParam(new Dictionary<string, string>()
			{
				{ "cond", equip.Condition },
			});
			Equips.Slots[Type].Init(Type, Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Equip[Type]);
		}
	}

	void UpdateView(ItemConfig item)
	{
		var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
		var hasItems = today.Items[Type];
		int id = item.ID;
		ViewName.text = item.Key;
		ViewName.color = Layout.GetColor($"ItemLevel{item.Level}");
		ViewDesc.text = item.Desc;
		ViewCond.SetBuildParam(new Dictionary<string, string>()
		{
			{ "cond", item.Condition },
		});
		// The lock overlay appears when the previewed item's ID is not among the player's items of
		// this type.
		Locked.SetActive(!hasItems.Contains(id));
	}

	GameObject Selected;
	public void Update()
	{
		// The preview only reacts to a change in the selected object. A null selection keeps the
		// last preview.
		if (View.Selected == Selected) return;
		Selected = View.Selected;
		if (!Selected) return;

		int id = Selected.GetComponent<ChangeEquipSlot>().ID;
		var item = Config.Items[Type][id];
		UpdateView(item);
	}
}
}
