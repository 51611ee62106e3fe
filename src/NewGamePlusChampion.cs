/*
 * Champion patch option row. Each button's index is cast to ChampionPatchType, so the button order
 * under Container must follow the enum's values.
 */
using Ver2;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Syvovan.UI;

public class NewGamePlusChampion : NewGamePlusOptions {
    protected override string OnHover(int idx) {
        switch ((ChampionPatchType)idx) {
        case ChampionPatchType.Classic: return I18n.Info.Table.Get("game_plus.champion.classic.contents");
        case ChampionPatchType.Random: return I18n.Info.Table.Get("game_plus.champion.random.contents");
        case ChampionPatchType.RandomEvenly: return I18n.Info.Table.Get("game_plus.champion.random_evenly.contents");
        case ChampionPatchType.Total: return I18n.Info.Table.Get("game_plus.champion.total.contents");
        }
        // Any index outside the four listed values shows an empty description.
        return "";
    }

    protected override void OnSelect(int idx) {
        Panel.Data.Champion = (ChampionPatchType)idx;
    }
}
