/*
 * Patch intensity option row. Each button index is cast to PatchIntensity for the hover text and
 * for Panel.Data.Intensity, so the button order must match the enum.
 */
using Ver2;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Syvovan.UI;

public class NewGamePlusIntensity : NewGamePlusOptions {
    protected override string OnHover(int idx) {
        switch ((PatchIntensity)idx) {
        case PatchIntensity.Weak: return I18n.Info.Table.Get("game_plus.intensity.weak.contents");
        case PatchIntensity.Normal: return I18n.Info.Table.Get("game_plus.intensity.normal.contents");
        case PatchIntensity.Strong: return I18n.Info.Table.Get("game_plus.intensity.strong.contents");
        }
        // Indexes without a case show an empty description.
        return "";
    }

    protected override void OnSelect(int idx) {
        Panel.Data.Intensity = (PatchIntensity)idx;
    }
}
