/// <summary>
/// Bit flags, so a day can hold several events; Award is 3, which equals Skip | Match rather than a
/// bit of its own.
/// </summary>
public enum DayType {
    Empty = 0,
    Skip = 1 << 0, //숙박
    Match = 1 << 1, //경기일
    Award = 3, //시상식
    Patch = 1 << 3, //메타 패치
    Roster = 1 << 4, //로스터 업데이트
    RecruitStart = 1 << 5, //루키 대회 시작
    RecruitEnd = 1 << 6, //루키대회 끝
    Worlds = 1 << 7, //월드 챔피언쉽 끝
    Recruit = 1 << 8, //루키 등록일
    Sponser = 1 << 9, //스폰서 변경일
    MidPatch = 1 << 10, //중간 패치일
    MetaReportPre = 1 << 11, //메타리포트 갱신(경기 직후)
    MetaReportAfter = 1 << 12, //메타리포트 갱신(경기 이틀 뒤)
}
