/*
 * Lists athletes who gained a new champion. For each (athlete, champion) pair it adds an
 * AthleteBrief slot, then marks that champion's experience slot with the new-champion background
 * and hides its experience value, while every other slot keeps the normal background. The view
 * height grows with the number of rows of two.
 */
using System.Collections.Generic;
using UnityEngine;
using Ver2;

public class NewChampionReportView : NewsContents
{
    public GameObject Slot;
    public Transform Container;
    public I18nLabel Sub;
    public I18nLabel Contents;

    public UnityEngine.Sprite NormalBG;
    public UnityEngine.Sprite NewChampBG;

    protected override void InitInternal(News news)
    {
        // The team name comes from the team at NetworkHandler.PlayerIndex.
        Contents.SetBuildParam(new Dictionary<string, string>()
        {
            { "team", Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Name },
        });

        var ch = news as NewChampionReportNews;

        ObjectPool.ClearChild(Container);
        foreach (var (idx, champ) in ch.Athletes)
        {
            var go = GameObject.Instantiate(Slot);
            go.transform.SetParent(Container, false);
            var athlete = Store.Global.Get<Athlete>(idx);
            go.GetComponent<AthleteBrief>().Init(athlete);

            // Every experience slot is reset both ways, since each gets either the normal or the
            // new-champion look.
            foreach (var exp in go.GetComponent<AthleteBrief>().ExpSlots)
            {
                if(exp.GetComponent<MemberChampSlot>().Champ != champ)
                {
                    exp.GetComponent<MemberChampSlot>().Pick.GetComponent<UnityEngine.UI.Image>().sprite = NormalBG;
                    exp.GetComponent<MemberChampSlot>().Exp.gameObject.SetActive(true);
                }
                else
                {
                    exp.GetComponent<MemberChampSlot>().Pick.GetComponent<UnityEngine.UI.Image>().sprite = NewChampBG;
                    exp.GetComponent<MemberChampSlot>().Exp.gameObject.SetActive(false);
                }
            }
        }

        var rect = GetComponent<RectTransform>();
        // Two slots per row: 3 athletes give (3 + 1) / 2 = 2 rows, so 140 + 43 * 2 = 226.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, 140 + 43 * ((ch.Athletes.Count + 1) / 2));
    }
}
