/*
 * Host option for whether new champions join the league and how they are patched in. Button 0
 * turns new champions off. Any other button index is cast straight to ChampionPatchType and also
 * turns them on.
 */
using Syvovan.UI;

public class DetailChampionOption : LeagueDetailOptions
{
    protected override string OnHover(int idx)
    {
        if(idx == 0)
        {
            return I18n.Info.Table.Get("multiplayer.league.detail.desc.no_new_champion");
        }

        // Indexes other than 0 are enum values; an index that matches no case gets an empty
        // description.
        ChampionPatchType value = (ChampionPatchType)idx;

        switch (value)
        {
            case ChampionPatchType.Random:
                return I18n.Info.Table.Get("game_plus.champion.random.contents");

            case ChampionPatchType.RandomEvenly:
                return I18n.Info.Table.Get("game_plus.champion.random_evenly.contents");
        }

        return "";
    }

    protected override void InitGuest()
    {
        if(Panel.MultiData.AddNewChampion == false)
        {
            Guest.GetComponent<I18nLabel>().text = "multiplayer.league.desc.no_new_champion";
            return;
        }

        // A value that matches no case leaves the guest label unchanged.
        switch (Panel.PlusData.Champion)
        {
            case ChampionPatchType.Random:
                Guest.GetComponent<I18nLabel>().text = "game_plus.champion.random.title"; break;

            case ChampionPatchType.RandomEvenly:
                Guest.GetComponent<I18nLabel>().text = "game_plus.champion.random_evenly.title"; break;
        }
    }

    public override void InitGuestDesc()
    {
        if (Panel.MultiData.AddNewChampion == false)
        {
            Panel.Desc.text = OnHover(0);
            return;
        }

        Panel.Desc.text = OnHover((int)Panel.PlusData.Champion);
    }

    protected override void OnSelect(int idx)
    {
        Panel.MultiData.AddNewChampion = idx != 0;
        // Index 0 also stores ChampionPatchType value 0, while AddNewChampion being false makes
        // the guest views show the off text instead.
        Panel.PlusData.Champion = (ChampionPatchType)idx;
    }
}
