/// <summary>
/// Whether a multiplayer league is in its manage or its match state.
/// </summary>
public enum MultiLeagueState {
    Manage,
    Match
}
