/// <summary>
/// Description kinds: attack, defence, heal, range and speed.
/// </summary>
public enum DescType {
    Attack,
    Defence,
    Heal,
    Range,
    Speed,
}
