/// <summary>
/// Rule for choosing which unit an action targets.
/// </summary>
public enum ActionTargetPolicy {
    Nearest, //근접한
    Attacked,
    UsedHP,
    UsedHPAround, //HP 사용량 * 반경
    Random,
    LiveLong, //가장 오래 산
    MinHP, //체력이 적은
    HPRank, // 체력이 높은  // 챔피언 특수 어빌리티
    AttackRank, // 공격력이 높은 // 챔피언 특수 어빌리티
    Farthest, // 가장 멀리 있는
    MaxHP, // 가장 체력이 많은
    MinTank, // 가장 튼튼한 자
}
