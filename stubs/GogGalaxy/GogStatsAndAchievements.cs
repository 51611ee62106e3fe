// Stands in for the GOG Galaxy stats and achievements service reached through
// GogGalaxyManager.StatsAndAchievements.
public class GogStatsAndAchievements
{
    public void SetAchievement(string name)
    {
        // Achievements belong to a signed-in user; the stand-in never has one.
        throw new System.InvalidOperationException("GOG Galaxy: not signed in");
    }
}
