/*
 * Controls one material row in the making popup. Type picks the material and Slot picks the making
 * entry. Render shows the amount owned and the amount assigned to the making. UpdateCount changes
 * the assigned amount through TodayData.SetMakingUsed and then redraws. Both backgrounds switch to
 * hover on pointer enter and back on exit; in pad mode, Update sets them every frame from whether
 * the focused element lies under this slot.
 */
using System.Collections.Generic;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Ver2
{

    public class MakingMaterialSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public UILayoutConfig Layout;
        /// <summary>
        /// Making index set by Init; Type is not set there and keeps whatever value the field
        /// already holds.
        /// </summary>
        public int Slot;
        public int Type;

        public Text CountInIcon;

        public I18nLabel State;
        public Text Count;
        public UIElement MaterialBG;
        public UIElement DataBG;

        public void Init(int slot)
        {
            Slot = slot;
            Render();
        }

        void Render()
        {
            var saved = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            State.SetBuildParam(new Dictionary<string, string>
            {
                { "now", saved.Materials[Type].ToString() },
            });
            Count.text = saved.Makings[Slot].Used[Type].ToString();
            // The count turns yellow when more is assigned than owned; e.g. 3 owned with 5 used
            // shows 5 in yellow, while 5 and 5 stays white.
            if (saved.Materials[Type] < saved.Makings[Slot].Used[Type])
                Count.color = Layout.GetColor("MainSelectedYellow");
            else
                Count.color = Layout.GetColor("White");

            CountInIcon.text = saved.Materials[Type].ToString();
        }

        public void UpdateCount(int delta)
        {
            var saved = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            var current = saved.Makings[Slot].Used[Type];
            // The new total, current + delta, goes to SetMakingUsed, and Render then reads back
            // whatever was stored, so the display matches the saved value.
            Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).SetMakingUsed(Slot, Type, current + delta);
            Render();
        }

        void Update()
        {
            // Only in pad mode does focus drive the highlight; otherwise the pointer handlers
            // below control it, and returning early keeps this check from resetting them every
            // frame.
            if (!InputHandler.IsPad)
                return;
            // GetComponentInParent also matches focus on any element below this slot, so focus
            // anywhere in the row highlights both backgrounds.
            if (InputHandler.Focused != null && InputHandler.Focused.transform.GetComponentInParent<MakingMaterialSlot>() == this)
            {
                MaterialBG.SetState(UIState.Hover);
                DataBG.SetState(UIState.Hover);
            }
            else
            {
                MaterialBG.SetState(UIState.Normal);
                DataBG.SetState(UIState.Normal);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            MaterialBG.SetState(UIState.Hover);
            DataBG.SetState(UIState.Hover);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            MaterialBG.SetState(UIState.Normal);
            DataBG.SetState(UIState.Normal);
        }
    }
}
