/*
 * Fills one row of the champion ranking with a rank number, the champion's portrait, a
 * localization key for the name and the formatted statistics.
 */
using UnityEngine;
using Syvovan.UI;
using UnityEngine.UI;

public class ChampStatSlot : MonoBehaviour
{
    public Config Config;
    public UILayoutConfig Layout;
    public Text Rank;
    public Image Face;
    public I18nLabel Name;
    public Text WinRate;
    public Text Pick;
    public Text Ban;
    public Text BanpickRate;
    public Text Rate;
    public Text Deal;
    public Text Tank;
    public Text Heal;

    public void Init(int rank, ChampionRankStat stat)
    {
        // The portrait comes from the SpriteRenderer on the champion's view prefab in Config.
        var prefab = Config.GetEntityViewInfo(stat.Name).ViewPrefab;

        Rank.text = rank.ToString();
        Face.sprite = prefab.GetComponent<SpriteRenderer>().sprite;
        // Name receives a localization key rather than display text: the prefix champion. followed
        // by ToEnLower of the name.
        Name.text = "champion." + stat.Name.ToEnLower();
        // Rates are stored as fractions, so a WinRate of 0.523 shows as 52.3%. Rate shows two
        // decimals against one, so 1.5 becomes 1.50:1.
        WinRate.text = $"{stat.WinRate * 100:0.0}%";
        WinRate.color = Layout.GetWinRateColor(stat.WinRate);
        Pick.text = $"{stat.PickCount}";
        // Ban may be left unassigned in the prefab; Unity's boolean test on the component skips
        // the ban count in that case.
        if (Ban)
        {
            Ban.text = $"{stat.BanCount}";
        }
        BanpickRate.text = $"{stat.BanpickRate * 100:0.0}%";
        Rate.text = $"{stat.Rate:0.00}:1";
        Deal.text = $"{stat.AverDeal:0}";
        Tank.text = $"{stat.AverTank:0}";
        Heal.text = $"{stat.AverHeal:0}";
    }
}
