public enum ActionTargetType
{
    Self,           // 혼자만
    AllyWithSelf,   // 설정한 유닛 + 아군
    Ally,           // 설정한 유닛의 아군
    Enemy,           // 설정한 유닛의 적군
    Pos,           // 좌표(아무나)

    /// <summary>
    /// Depends on where the field was placed rather than on the caster.
    /// </summary>
    EnemyField,     // 타겟 위치에 있는 장판 위의 적군 (FieldEffect.UseSelfPos = false 인 경우)

    OriginalPosAny,  // 타겟 유닛이 원래 있던 좌표 (magicball.wait 상태이므로 타겟이 Unit에서 Targetable로 변경됨)
    AllyDispel, // 아군의 이로운 상태 제거
    EnemyDispel, // 적의 이로운 상태 제거
    None,
}
