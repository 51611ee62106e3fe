/*
 * Lays out a patch news item: new champions first, then the adjustment list beneath them, and sets
 * its own height from the stacked parts.
 */
using UnityEngine;

namespace Ver2
{
    public class PatchContents : NewsContents
    {
        public GameObject NewChampPrefab;
        public GameObject AdjustPrefab;

        protected override void InitInternal(News news)
        {
            ObjectPool.ClearChild(transform);
            var data = news as PatchNews;

            float y = 0;
            if (data.NewChamps.Count != 0)
            {
                var newChampGO = Instantiate(NewChampPrefab);
                newChampGO.transform.SetParent(transform, false);
                newChampGO.GetComponent<PatchNewChampion>().Init(data.NewChamps);

                // Without new champions, the adjustment list starts at the top.
                y = -newChampGO.GetComponent<RectTransform>().rect.height;
            }
            // With no adjustments, the panel's height is left unchanged.
            if (data.Patches.Count == 0) return;

            var patchGO = Instantiate(AdjustPrefab);
            patchGO.transform.SetParent(transform, false);
            patchGO.GetComponent<RectTransform>().anchoredPosition = new Vector2(patchGO.GetComponent<RectTransform>().anchoredPosition.x, y);
            patchGO.GetComponent<PatchAdjust>().Init(data.Patches);

            // Estimates height at 26 per patch plus 15 of padding, counting rows that PatchAdjust
            // later drops; with no new champions and 4 patches, y = -119 and the height is 119.
            y -= data.Patches.Count * 26;
            y -= 15;
            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, -y);
        }
    }
}
