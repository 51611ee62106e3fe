// Stands in for the GOG Galaxy SDK wrapper component (GogGalaxyManager) that sits beside SteamworksHandler.
// There is no GOG Galaxy client here, so the user is never signed in: IsLoggedOn answers false and the
// services that need a signed-in user refuse.
public class GogGalaxyManager : UnityEngine.MonoBehaviour
{
    public readonly GogStorage Storage = new GogStorage();
    public readonly GogStatsAndAchievements StatsAndAchievements = new GogStatsAndAchievements();

    public bool IsLoggedOn(bool silent)
    {
        return false;
    }
}
