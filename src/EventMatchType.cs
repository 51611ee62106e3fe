/// <summary>
/// Conditions that trigger events during a match, each compared against the opponent.
/// </summary>
public enum EventMatchType {
    FastMove, // 이동속도가 상대보다 빠를 때
    FastCast, // 스킬 캐스팅 속도가 상대보다 빠를 때
    FastAttack, // 공격속도가 상대보다 빠를 때
    SlowAttack,  // 공격속도가 상대보다 느릴 때
    Defence, // 상대보다 방어력이 높을 때
    CategoryBan, // 조합의 종류 중에 적고 가장 우세한 부분을 밴픽 했을 때
    Lose, // 조합의 종류 중에 가장 적고, 가장 열세한 부분을 밴픽 했을 때
    Weak, // 상대보다 전체적으로 약할 때, 다음의 이벤트에 대한 영향을 받지 않음.
    SpeedGame,  // 게임 진행 속도에 영향을 줄 수 있을 때
    Damage, // 한타 전투력의 차이가 이기고 지고만 다른 경우

}
