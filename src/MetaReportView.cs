/*
 * Fills a news page of champion statistics: MetaReportView takes a MetaReportNews and passes each
 * meta pair, synergy pair and category pick count to its own slot component. Meta and synergy
 * slots each fill two champion slots, then give localized labels parameters holding counts and a
 * colour-tagged win rate. Pick slots size bars so the most-picked category reaches full height.
 * Each slot list needs at least as many entries as the matching news data, and at least five pick
 * slots.
 */
using Syvovan.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ver2;

public class MetaReportChampionSlot : MonoBehaviour
{
    public UILayoutConfig Layout;
    public Image Face;
    public bool AdjustPos;
    public Text WinRate;
    public Text BanpickRate;
    public I18nLabel Name;

    public void Init(ChampionRankStat stat)
    {
        // Rates arrive as fractions, so 0.523 displays as "52.3%".
        WinRate.text = $"{stat.WinRate * 100:0.0}%";
        WinRate.color = Layout.GetWinRateColor(stat.WinRate);
        BanpickRate.text = $"{stat.BanpickRate * 100:0.0}%";
        // The portrait comes from the SpriteRenderer on the entity's view prefab, and
        // SetNativeSize then sizes the image to that sprite.
        Face.sprite = Store.Global.Config.GetEntityViewInfo(stat.Name).ViewPrefab.GetComponent<SpriteRenderer>().sprite;
        Face.SetNativeSize();
        // With AdjustPos set, Werewolf and Ogre get their own offsets and every other champion is
        // moved down by 8 units.
        if(AdjustPos)
        {
            if (stat.Name == "Werewolf")
            {
                Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(4, -2);
            }
            else if(stat.Name == "Ogre")
            {
                Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(2, 0);
            }
            else
            {
                Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -8);
            }
        }
        // Name receives the champion's localization key rather than display text.
        Name.text = Store.Global.Config.Game.GetChampionByName(stat.Name).NameKey;
    }
}

public class MetaReportMetaSlot : MonoBehaviour
{
    public UILayoutConfig LayoutConfig;
    public Text Header;
    public MetaReportChampionSlot Meta;
    public MetaReportChampionSlot Counter;
    public I18nLabel VsCount;

    public void Init(int index, MetaChampion data)
    {
        // The zero-based index is shown one-based, so index 0 reads "No. 1".
        Header.text = $"No. {index + 1}";
        Meta.Init(data.Meta);
        Counter.Init(data.Counter);

        // Head-to-head win rate of counter against meta. Example: 6 wins and 4 losses give 0.6,
        // shown as "60.0" in the win-rate colour.
        var winRate = (float)data.VsWin / (data.VsWin + data.VsLose);
        var winRateColor = ColorUtility.ToHtmlStringRGB(LayoutConfig.GetWinRateColor(winRate));
        // The label's template fills these keys by name; ToHtmlStringRGB gives a hex colour
        // without alpha for the rich-text tag.
        VsCount.SetBuildParam(new Dictionary<string, string>()
        {
            { "win", data.VsWin.ToString() },
            { "lose", data.VsLose.ToString() },
            { "win_rate", $"<color=#{winRateColor}>{winRate * 100:0.0}</color>"}
        });
    }
}

public class MetaReportPickSlot : MonoBehaviour
{
    public RectTransform Rect;
    public Text Value;

    /// <summary>
    /// This is the bar height given to the category with the largest share.
    /// </summary>
    const int MaxHeight = 75;

    public void Init(int totalCount, float maxRate, int pickCount)
    {
        // The result is this category's share of all picks.
        var rate = (float)pickCount / totalCount;
        Value.text = $"{pickCount}/{totalCount}({rate * 100:0.0}%)";
        // The height is scaled against the largest share. Example: a total of 20 with a top
        // category of 8 gives maxRate 0.4, and 4 picks give rate 0.2, so the height is 75 * 0.2 /
        // 0.4 = 37.5.
        Rect.sizeDelta = new Vector2(Rect.sizeDelta.x, MaxHeight * rate / maxRate);
    }
}

public class MetaReportSynergySlot : MonoBehaviour
{
    public UILayoutConfig LayoutConfig;
    public Text Header;
    public MetaReportChampionSlot Champ1;
    public MetaReportChampionSlot Champ2;
    public I18nLabel Match;
    public I18nLabel WinLose;
    public I18nLabel WinRate;
    public I18nLabel Rate;

    public void Init(int index, SynergyChampion data)
    {
        // The zero-based index is shown one-based, so index 0 reads "SET 1".
        Header.text = $"SET {index + 1}";
        Champ1.Init(data.Champ1);
        Champ2.Init(data.Champ2);
        Match.SetBuildParam(new Dictionary<string, string>()
        {
            { "match", $"{data.Duo.GameCount}" }
        });
        WinLose.SetBuildParam(new Dictionary<string, string>()
        {
            { "win", $"{data.Duo.WinCount}" },
            { "lose", $"{data.Duo.LoseCount}" }
        });
        var winRateColor = ColorUtility.ToHtmlStringRGB(LayoutConfig.GetWinRateColor(data.Duo.WinRate));
        WinRate.SetBuildParam(new Dictionary<string, string>()
        {
            {  "win_rate", $"<color=#{winRateColor}>{data.Duo.WinRate * 100:0.0}</color>" }
        });

        // Rate is shown as a plain number with two decimals, not as a percentage.
        Rate.SetBuildParam(new Dictionary<string, string>()
        {
            {  "rate", $"{data.Duo.Rate:0.00}" }
        });
    }
}

public class MetaReportView : NewsContents
{
    public List<MetaReportMetaSlot> Meta;
    public List<MetaReportSynergySlot> Synergy;
    public List<MetaReportPickSlot> Pick;

    protected override void InitInternal(News news)
    {
        // The news is expected to be a MetaReportNews.
        var data = news as MetaReportNews;

        for (int i = 0; i < data.Meta.Count; i++)
        {
            Meta[i].Init(i, data.Meta[i]);
        }

        for (int i = 0; i < data.Synergy.Count; i++)
        {
            Synergy[i].Init(i, data.Synergy[i]);
        }

        // maxRate is the largest category's share of the total, so that category's bar gets the
        // full MaxHeight.
        float maxRate = Mathf.Max(
            data.GetCategoryCount(ChampionCategory.Melee),
            data.GetCategoryCount(ChampionCategory.Ranger),
            data.GetCategoryCount(ChampionCategory.Magic),
            data.GetCategoryCount(ChampionCategory.Priest),
            data.GetCategoryCount(ChampionCategory.Assassin)
            ) / (float)data.TotalCount;

        // The pick slots map to categories by position: Melee, Ranger, Magic, Priest, then
        // Assassin.
        Pick[0].Init(data.TotalCount, maxRate, data.GetCategoryCount(ChampionCategory.Melee));
        Pick[1].Init(data.TotalCount, maxRate, data.GetCategoryCount(ChampionCategory.Ranger));
        Pick[2].Init(data.TotalCount, maxRate, data.GetCategoryCount(ChampionCategory.Magic));
        Pick[3].Init(data.TotalCount, maxRate, data.GetCategoryCount(ChampionCategory.Priest));
        Pick[4].Init(data.TotalCount, maxRate, data.GetCategoryCount(ChampionCategory.Assassin));
    }
}
