/*
 * Shows one crafting slot and routes clicks on it. The slot is picked by Idx from the current
 * player's TodayData.Makings. Render switches between the locked and normal views, hides or lists
 * the four material counts, toggles the try button and the progress block, and sizes the gauge by
 * finished work. Click opens the making popup for a waiting slot or the result popup for a
 * finished one. Both methods read the store at call time, so Render must run again after the data
 * changes for the slot to reflect it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Ver2
{
    public class EquipMakingSlot : MonoBehaviour
    {
        /// <summary>
        /// Index into TodayData.Makings; Render and Click both read this entry, and Click passes it
        /// on to the popups.
        /// </summary>
        public int Idx;
        /// <summary>
        /// Materials and UsedCount each need at least four entries, since Render indexes 0 through
        /// 3 without a bounds check.
        /// </summary>
        public List<GameObject> Materials;
        public List<Text> UsedCount;
        public GameObject LockState;
        public GameObject NormalState;

        public GameObject Progress;
        public I18nLabel RemainTime;

        public GameObject Try;
        public I18nLabel TryLabel;

        public RectTransform GaugeBG;
        public RectTransform Gauge;

        public EquipMakingPopup Making;
        public EquipResultPopup Result;

        public void Render()
        {
            var saved = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            var making = saved.Makings[Idx];

            if (making.State == MakingState.Locked)
            {
                LockState.SetActive(true);
                NormalState.SetActive(false);
            }
            else
            {
                LockState.SetActive(false);
                NormalState.SetActive(true);

                if (making.State == MakingState.Wait)
                {
                    // Wait means no materials are set yet, so all four material icons and counts
                    // are hidden and the button reads as a try prompt.
                    for (int i = 0; i < 4; i++)
                    {
                        Materials[i].SetActive(false);
                        UsedCount[i].gameObject.SetActive(false);
                    }
                    Try.SetActive(true);
                    TryLabel.text = "equip.making.try";
                    Progress.SetActive(false);
                }
                else
                {
                    for (int i = 0; i < 4; i++)
                    {
                        Materials[i].SetActive(true);
                        UsedCount[i].gameObject.SetActive(true);
                        UsedCount[i].text = making.Used[i].ToString();
                    }
                    // The button is visible in every unlocked, non-Wait state except Making, where
                    // it reads as a check prompt; the progress block shows only while Making.
                    Try.SetActive(making.State != MakingState.Making);
                    TryLabel.text = "equip.making.check";
                    Progress.SetActive(making.State == MakingState.Making);
                    RemainTime.SetBuildParam(new Dictionary<string, string>
                    {
                        { "week", making.RemainTime.ToString() },
                    });

                    // Gauge width is the done fraction of the background width, and Max(1,
                    // TotalWork) keeps a zero total from dividing by zero; e.g. TotalWork 10,
                    // RemainWork 4 and a 200-wide background give 6 / 10 * 200 = 120.
                    float width = GaugeBG.rect.width;
                    Gauge.sizeDelta = new Vector2(
                        (making.TotalWork - making.RemainWork) / (float)Mathf.Max(1, making.TotalWork) * width,
                        Gauge.sizeDelta.y);
                }
            }
        }

        public void Click()
        {
            var saved = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            var making = saved.Makings[Idx];

            // Locked, Making and any other state fall through, so the click does nothing.
            if (making.State == MakingState.Wait)
            {
                Making.Open(Idx);
            }
            else if (making.State == MakingState.Done)
            {
                Result.Open(Idx);
            }
        }
    }
}
