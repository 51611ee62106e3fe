/*
 * Places a property panel horizontally before running the base viewer's LateUpdate.
 */
using UnityEngine;

public class MatchPropertyViewer : PropertyViewer {
    public MatchHandler Match;

    public int NormalX = 0, SwapX = 0, InGameX = 0;

    protected override void LateUpdate() {
        // The base LateUpdate is skipped entirely while the match or strategy panel is missing.
        if (!Match || !Match.StrategyPanel)
            return;
        // The panel is hidden during select, tutorial, ban-pick and locker-room phases, or
        // whenever the strategy panel is open.
        if (Match.Phase == MatchPhase.Select || Match.Phase == MatchPhase.Tutorial ||
            Match.Phase == MatchPhase.WaitBanPick || Match.Phase == MatchPhase.LockerRoom ||
            Match.StrategyPanel.gameObject.activeSelf) {
            Properties.SetActive(false);
            return;
        }

        var slot = GetComponent<MatchAthleteSlot>();

        // The swap card view takes precedence over the in-game stat view; otherwise the normal
        // offset is used.
        if (slot.SwapCard.IsView()) {
            Properties.transform.localPosition = new Vector3(SwapX, 0, 0);
        }
        else if (slot.Stat.ViewState) {
            Properties.transform.localPosition = new Vector3(InGameX, 0, 0);
        }
        else {
            Properties.transform.localPosition = new Vector3(NormalX, 0, 0);
        }
        base.LateUpdate();
    }
}
