/*
 * Host option for patch intensity, where each button index is cast straight to PatchIntensity and
 * written to the panel's PlusData. Guests see the title and description for the stored value. A
 * value that matches none of Weak, Normal or Strong gets an empty description and leaves the guest
 * label unchanged.
 */
using Syvovan.UI;

public class DetailIntensityOption : LeagueDetailOptions
{
    protected override string OnHover(int idx)
    {
        PatchIntensity value = (PatchIntensity)idx;

        switch (value)
        {
            case PatchIntensity.Weak:
                return I18n.Info.Table.Get("game_plus.intensity.weak.contents");
            case PatchIntensity.Normal:
                return I18n.Info.Table.Get("game_plus.intensity.normal.contents");
            case PatchIntensity.Strong:
                return I18n.Info.Table.Get("game_plus.intensity.strong.contents");
        }

        return "";
    }

    protected override void InitGuest()
    {
        switch (Panel.PlusData.Intensity)
        {
            case PatchIntensity.Weak:
                Guest.GetComponent<I18nLabel>().text = "game_plus.intensity.weak.title"; break;

            case PatchIntensity.Normal:
                Guest.GetComponent<I18nLabel>().text = "game_plus.intensity.normal.title"; break;

            case PatchIntensity.Strong:
                Guest.GetComponent<I18nLabel>().text = "game_plus.intensity.strong.title"; break;
        }
    }

    public override void InitGuestDesc()
    {
        Panel.Desc.text = OnHover((int)Panel.PlusData.Intensity);
    }

    protected override void OnSelect(int idx)
    {
        // Because of the direct cast, the button order must match the enum's numeric order.
        Panel.PlusData.Intensity = (PatchIntensity)idx;
    }
}
