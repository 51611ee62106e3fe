/// <summary>
/// The local player's team.
/// </summary>
public static class GameTeam
{
    // Team IDs follow player indexes: the offline player is team 0, online each peer owns the team
    // of its index.
    public static int MyTeam => NetworkHandler.PlayerIndex;
}
