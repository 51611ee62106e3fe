/// <summary>
/// Multiplayer formats: single match, league or tournament.
/// </summary>
public enum MultiplayType {
    SingleMatch,
    League,
    Tournament
}
