/// <summary>
/// Difficulty levels, from Normal through Hard to Unfair.
/// </summary>
public enum GameDifficulty {
    Normal,
    Hard,
    Unfair
}
