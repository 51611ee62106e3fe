/*
 * One item button in ChangeEquipPopup. Init shows the icon, uses the selected background for the
 * equipped item, and adds grayscale plus a lock for items the player does not own. It also shows a
 * new-item marker when ItemGet holds this (type, id) pair. A click equips the item and re-renders
 * the popup. While the slot is hovered, CheckNoti removes the ItemGet entry and hides the marker.
 */
using System;
using System.Linq;
using Coffee.UIExtensions;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
	public class ChangeEquipSlot : MonoBehaviour
	{
		public Config Config;
		public UILayoutConfig LayoutConfig;
		public Image Icon;
		public GameObject NormalBG;
		public GameObject SelectedBG;
		public UIEffect Gray;
		public GameObject Noti;
		public GameObject Lock;

		public int Type;
		public int ID;

		public void Init(ChangeEquipPopup popup, int type, int id)
		{
			Type = type;
			ID = id;
			var item = Config.Items[type][id];
			Icon.sprite = item.Icon;
			var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
			NormalBG.SetActive(today.Equip[type] != id);
			SelectedBG.SetActive(today.Equip[type] == id);
			if (today.Items[type].Contains(id))
			{
				Gray.effectMode = EffectMode.None;
				Lock.SetActive(false);
			}
			else
			{
				Lock.SetActive(true);
				Gray.effectMode = EffectMode.Grayscale;
			}

			// Clearing the listeners first keeps one click handler per slot when Init runs again
			// on the same object.
			GetComponent<Button>().onClick.RemoveAllListeners();
			GetComponent<Button>().onClick.AddListener(() =>
			{
				// Uses the TodayData captured at Init and item.Type rather than the stored type.
				today.ChangeEquip((int)item.Type, id);
				popup.Render();
			});

			Noti.SetActive(Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).ItemGet.Any(g => g.Item1 == type && g.Item2 == id));
		}

		private void Update()
		{
			// Runs every frame while hovered, so hovering counts as seeing the new item.
			if (GetComponent<UIElement>().State == UIState.Hover)
			{
				CheckNoti();
			}
		}

		public void CheckNoti()
		{
			var today	= Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
			today.RemoveItemGet(Type, ID);
			Noti.SetActive(false);
		}
	}
}
