using Syvovan.UI;

using UnityEngine;
using UnityEngine.UI;

public class DetailStartGoldOption : LeagueDetailOptions
{
    public ConsoleInputField Text;

    protected override string OnHover(int idx)
    {
        return I18n.Info.Table.Get("multiplayer.league.detail.desc.gold");
    }

    public void HoverTrigger()
    {
        Panel.Desc.text = OnHover(0);
    }

    protected override void InitGuest()
    {
        Guest.GetComponent<Text>().text = string.Format("{0}", Panel.MultiData.StartGold);
    }

    public override void InitGuestDesc()
    {
        HoverTrigger();
    }

    /// <summary>
    /// Here the "index" is the gold amount itself, not a button position.
    /// </summary>
    protected override void OnSelect(int idx)
    {
        Panel.MultiData.StartGold = idx;
        Text.SetTextWithoutNotify(string.Format("{0}", idx));
    }

    public void OnEndInput()
    {
        // Kept within 0..100000. int.Parse throws on empty or non-numeric text.
        int value = Mathf.Clamp(int.Parse(Text.text), 0, 100000);
        Select(value);
    }
}
