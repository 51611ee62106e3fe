/// <summary>
/// Tutorial stages in order, from the info screen through ban-pick to the game.
/// </summary>
public enum TutorialPhase {
    TutorialInfo,
    TutorialWin,
    TutorialSelectWait,
    TutorialSelect,
    TutorialBanpick,
    TutorialBanpickWait,
    TutorialBan,
    TutorialPick,
    TutorialSwap,
    TutorialGame,
}
