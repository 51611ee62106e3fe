/// <summary>
/// Recruit tabs as bits of FacilityInfo.RecruitUsable; bit n is Config.Recruits[n].
/// </summary>
public static class AthleteType
{
    public const int Scouter = 1 << 0;
    public const int Veteran = 1 << 1;
    public const int Rookie = 1 << 2;
    public const int SuperRookie = 1 << 3;
}
