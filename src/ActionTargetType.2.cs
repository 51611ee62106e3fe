/// <summary>
/// Which side an action may target, or a position.
/// </summary>
public enum ActionTargetType {
    Self,
    Ally,
    AllyWithSelf, // 아군에게 써보자
    Enemy,
    Pos,
    AllyDispel, // 아군의 이로운 상태 제거
    EnemyDispel, // 적의 이로운 상태 제거
    None,
}
