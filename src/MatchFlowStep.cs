/*
 * Ordered steps of a match flow, from None through ban-pick and game to Close.
 */
using UnityEngine;

public enum MatchFlowStep {
    None, Ready, Select, Banpick, Swap, Game, GameEnd, Close
}
