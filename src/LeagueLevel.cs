/// <summary>
/// League tiers, ordered lowest to highest.
/// </summary>
public enum LeagueLevel {
    Amateur, //아마추어(Amateur)
    SemiPro, //세미프로(Semi-Pro)
    Pro2, //프로리그 2부(Pro2)
    Pro, //프로리그 1부(Pro)
}
