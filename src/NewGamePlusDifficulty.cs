/*
 * Difficulty option row. The button index is cast to GameDifficulty for both the hover description
 * and Panel.Data.Difficulty, so the buttons follow the enum order.
 */
using Ver2;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Syvovan.UI;

public class NewGamePlusDifficulty : NewGamePlusOptions {
    protected override string OnHover(int idx) {
        switch ((GameDifficulty)idx) {
        case GameDifficulty.Normal: return I18n.Info.Table.Get("game_plus.difficulty.normal.contents");
        case GameDifficulty.Hard: return I18n.Info.Table.Get("game_plus.difficulty.hard.contents");
        case GameDifficulty.Unfair: return I18n.Info.Table.Get("game_plus.difficulty.unfair.contents");
        }
        // Other values show no description.
        return "";
    }

    protected override void OnSelect(int idx) {
        Panel.Data.Difficulty = (GameDifficulty)idx;
    }
}
