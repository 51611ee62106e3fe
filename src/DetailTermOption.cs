/*
 * Host option for how often patches come. Button 0 turns patching off. Button n turns it on and
 * stores PatchTerm value n - 1, so button 2 stores value 1.
 */
using Syvovan.UI;

public class DetailTermOption : LeagueDetailOptions
{
    protected override string OnHover(int idx)
    {
        if (idx == 0)
        {
            return I18n.Info.Table.Get("multiplayer.league.detail.desc.no_patch");
        }

        PatchTerm value = (PatchTerm)(idx - 1);

        switch (value)
        {
            case PatchTerm.Rarely:
                return I18n.Info.Table.Get("game_plus.term.rarely.contents");

            case PatchTerm.Normal:
                return I18n.Info.Table.Get("game_plus.term.normal.contents");

            case PatchTerm.Often:
                return I18n.Info.Table.Get("game_plus.term.often.contents");
        }

        return "";
    }

    protected override void InitGuest()
    {
        if (Panel.MultiData.IsPatch == false)
        {
            Guest.GetComponent<I18nLabel>().text = "multiplayer.league.detail.no_patch";
            return;
        }

        switch (Panel.PlusData.Term)
        {
            case PatchTerm.Rarely:
                Guest.GetComponent<I18nLabel>().text = "game_plus.term.rarely.title"; break;

            case PatchTerm.Normal:
                Guest.GetComponent<I18nLabel>().text = "game_plus.term.normal.title"; break;

            case PatchTerm.Often:
                Guest.GetComponent<I18nLabel>().text = "game_plus.term.often.title"; break;
        }
    }

    public override void InitGuestDesc()
    {
        if (Panel.MultiData.IsPatch == false)
        {
            Panel.Desc.text = OnHover(0);
            return;
        }

        // The stored term is shifted up by one to get the button index that OnHover expects.
        Panel.Desc.text = OnHover((int)Panel.PlusData.Term + 1);
    }

    protected override void OnSelect(int idx)
    {
        Panel.MultiData.IsPatch = idx != 0;

        // Turning patching off leaves the stored Term unchanged; the guest views show the off text
        // while IsPatch is false.
        if (idx == 0) return;

        Panel.PlusData.Term = (PatchTerm)(idx - 1);
    }
}
