/// <summary>
/// A unit's side relative to another: none, ally or enemy.
/// </summary>
public enum SideType {
    None,
    Ally,
    Enemy,
}
