/*
 * Lists patch adjustments, putting each one in the buff (UpRect) or nerf (DownRect) column. Every
 * frame it sizes itself to the taller of the two columns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ver2
{
    public class PatchAdjust : MonoBehaviour
    {
        public RectTransform UpRect;
        public RectTransform DownRect;
        public GameObject AdjustSlot;

        public void Init(List<PatchData> patches)
        {
            foreach (var patch in patches)
            {
                var slotGO = Instantiate(AdjustSlot);
                // A slot that reports nothing to show is destroyed and never parented.
                bool result = slotGO.GetComponent<PatchAdjustSlot>().Init(patch);
                if (!result)
                {
                    Destroy(slotGO);
                    continue;
                }

                if (patch.IsBuff)
                {
                    slotGO.transform.SetParent(UpRect, false);
                }
                else
                {
                    slotGO.transform.SetParent(DownRect, false);
                }
            }
        }

        void Update()
        {
            // Height reaches the lower edge of the deeper column; a UpRect at y = -20 that is 80
            // high needs 100.
            float value = Mathf.Max(-UpRect.anchoredPosition.y + UpRect.rect.height, -DownRect.anchoredPosition.y + DownRect.rect.height);
            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, value);
        }
    }
}
