/*
 * Player count row where buttons 0, 1 and 2 mean two, three and four players. OnSelect stores idx
 * plus 2, for example 3 for the middle button.
 */
using Ver2;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Syvovan.UI;

public class NewGamePlusPlayerCount : NewGamePlusOptions {
    protected override string OnHover(int idx) {
        switch (idx) {
        case 0: return I18n.Info.Table.Get("game_plus.start.two");
        case 1: return I18n.Info.Table.Get("game_plus.start.three");
        case 2: return I18n.Info.Table.Get("game_plus.start.four");
        }
        return "";
    }

    protected override void OnSelect(int idx) {
        Panel.Data.PlayerCount = idx + 2;
    }
}
