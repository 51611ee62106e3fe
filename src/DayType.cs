/// <summary>
/// Bit flags, so a day can hold several events. The low three bits are the day's base type
/// (Scrim, None, League, LastDay); LastDay is 3, which equals None | League rather than a bit of
/// its own.
/// </summary>
public enum DayType {
    Scrim = 0, //자유일
    None = 1 << 0, //숙박
    League = 1 << 1, //경기일
    LastDay = 3, //시상식
    PatchPricePre = 1 << 3, //메타 패치
    RosterDeadline = 1 << 4, //로스터 업데이트
    RecruitStart = 1 << 5, //루키 대회 시작
    RecruitEnd = 1 << 6, //루키대회 끝
    WorldsWeek = 1 << 7, //월드 챔피언쉽 끝
    RecruitPeriod = 1 << 8, //루키 등록일
    SponserTime = 1 << 9, //스폰서 변경일
    PatchPriceMid = 1 << 10, //중간 패치일
    MetaPre = 1 << 11, //메타리포트 갱신(경기 직후)
    MetaEnd = 1 << 12, //메타리포트 갱신(경기 이틀 뒤)
}
