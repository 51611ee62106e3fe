/*
 * List entry that opens the scrim selection window, or shows a modal instead when the player has
 * no simulations left; Init must supply the window before Click.
 */
using UnityEngine;

namespace Ver2
{
    public class ScrimNewSlot : MonoBehaviour
    {
        ScrimUI SelectUI;

        public void Init(ScrimUI selectUI)
        {
            SelectUI = selectUI;
        }

        public void Click()
        {
            TodayData today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            if (today.RemainSimulation == 0)
            {
                Syvovan.UI.Modal.Init("simulation.no_remain", null, "common.close", null);
                return;
            }

            SelectUI.Open();
        }
    }
}
