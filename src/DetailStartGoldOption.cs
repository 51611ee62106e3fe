/*
 * Start gold option edited through a text field rather than buttons, so the index passed to Select
 * is the gold amount itself. OnEndInput parses and clamps the text, and Select stores it in
 * MultiData.StartGold. OnSelect then writes the number back to the field.
 */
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

    protected override void OnSelect(int idx)
    {
        Panel.MultiData.StartGold = idx;
        Text.SetTextWithoutNotify(string.Format("{0}", idx));
    }

    public void OnEndInput()
    {
        // Kept within 0..100000. Empty, non-numeric or out-of-range text restores the stored value.
        int parsed;
        if (!int.TryParse(Text.text, out parsed))
        {
            Text.SetTextWithoutNotify(string.Format("{0}", Panel.MultiData.StartGold));
            return;
        }
        // For example, 150000 is lowered to 100000 and -5 is raised to 0.
        int value = Mathf.Clamp(parsed, 0, 100000);
        Select(value);
    }
}
