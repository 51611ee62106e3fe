/*
 * Patch term option row. Button indexes are cast to PatchTerm, so the buttons must follow the enum
 * order, and unmatched values show an empty description.
 */
using Ver2;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Syvovan.UI;

public class NewGamePlusTerm : NewGamePlusOptions {
    protected override string OnHover(int idx) {
        switch ((PatchTerm)idx) {
        case PatchTerm.Rarely: return I18n.Info.Table.Get("game_plus.term.rarely.contents");
        case PatchTerm.Normal: return I18n.Info.Table.Get("game_plus.term.normal.contents");
        case PatchTerm.Often: return I18n.Info.Table.Get("game_plus.term.often.contents");
        }
        return "";
    }

    protected override void OnSelect(int idx) {
        Panel.Data.Term = (PatchTerm)idx;
    }
}
