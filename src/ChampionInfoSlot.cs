/*
 * Fills a champion slot's portrait and name label from an EntityViewInfo and keeps that info for
 * GetInfo. SoloRankSlot adds ban-pick detail and passes the champion name to its SoloRankUI when
 * selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChampionInfoSlot : MonoBehaviour
{
    public Image Face;
    public I18nLabel Name;

    protected EntityViewInfo Info;
    public EntityViewInfo GetInfo() { return Info; }

    public void Init(EntityViewInfo view)
    {
        Info = view;

        Face.sprite = view.ViewPrefab.GetComponent<SpriteRenderer>().sprite;
        // The label gets a key, champion. followed by the name after ToEnLower.
        Name.text = "champion." + view.Name.ToEnLower();
    }

    public virtual void OnFocus() { }
    public virtual void OnSelect() { }
}

public class SoloRankSlot : ChampionInfoSlot
{
    public BanPickInfo Detail;
    private SoloRankUI UI;

    public void Init(BanPickInfo detail, SoloRankUI ui, EntityViewInfo info)
    {
        // Base Init runs first so GetInfo returns this champion when OnSelect fires.
        Init(info);
        Detail = detail;
        UI = ui;
    }

    public override void OnFocus() { }

    public override void OnSelect()
    {
        UI.Select(GetInfo().Name);
    }
}
