/*
 * Two-button host option: button 0 turns league expansion off and any other index turns it on, and
 * guests see the matching label and description.
 */
using Syvovan.UI;

public class DetailExpandOption : LeagueDetailOptions
{
    protected override string OnHover(int idx)
    {
        if (idx == 0) return I18n.Info.Table.Get("multiplayer.league.detail.desc.no_expand");
        return I18n.Info.Table.Get("multiplayer.league.detail.desc.expand");
    }

    protected override void InitGuest()
    {
        if (Panel.MultiData.IsExpand) Guest.GetComponent<I18nLabel>().text = "multiplayer.league.detail.expand";
        else Guest.GetComponent<I18nLabel>().text = "multiplayer.league.detail.no_expand";
    }

    public override void InitGuestDesc()
    {
        // The flag maps back to a button index, true to 1 and false to 0, so the hover text can be
        // reused.
        Panel.Desc.text = OnHover(Panel.MultiData.IsExpand ? 1 : 0);
    }

    protected override void OnSelect(int idx)
    {
        Panel.MultiData.IsExpand = idx != 0;
    }
}
