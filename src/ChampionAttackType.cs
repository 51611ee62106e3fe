/// <summary>
/// Champion attack styles: none, melee, remote and range.
/// </summary>
public enum ChampionAttackType {
    None,
    Melee,
    Remote,
    Range,
}
