/// <summary>
/// Which part of the club an athlete belongs to: first team or academy.
/// </summary>
public enum AthleteBelong {
    FirstTeam,
    Academy
}
