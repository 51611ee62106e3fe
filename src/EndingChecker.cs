/// <summary>
/// Keeps each team's career totals in its EventData under "Ending/...", which the history reads:
/// sets won and lost, the longest runs of wins and losses, the most kills in a set, and the same
/// counts by champion.
/// </summary>
public static class EndingChecker
{
    // Teams with no EventData (the AI teams) keep no totals.
    static EventData Saved(int team)
    {
        return Store.Global.Get<EventData>(team);
    }

    [SubscribeEvent(SingleOnly = false)]
    public static void HandleGameResult(GameResultEvent e)
    {
        var saved = Saved(e.MyTeam);
        if (saved == null)
            return;

        var win = e.MyKill > e.EnemyKill;
        saved.Add(win ? "Ending/Win" : "Ending/Lose", 1);
        // The running streak of the other kind ends with this set.
        saved.Set(win ? "Ending/LoseStreak" : "Ending/WinStreak", 0);
        var streak = win ? "WinStreak" : "LoseStreak";
        saved.Add($"Ending/{streak}", 1);
        if (saved.GetInt($"Ending/{streak}") > saved.GetInt($"Ending/Max{streak}"))
            saved.Set($"Ending/Max{streak}", saved.GetInt($"Ending/{streak}"));
        if (e.MyKill > saved.GetInt("Ending/MaxKill"))
            saved.Set("Ending/MaxKill", e.MyKill);
    }

    [SubscribeEvent(SingleOnly = false)]
    public static void HandleChampUse(ChampUseEvent e)
    {
        var saved = Saved(e.Team);
        if (saved == null)
            return;

        var key = $"Ending/Champ/{e.Name}/";
        saved.Add(key + (e.IsWin ? "Win" : "Lose"), 1);
        saved.Add(key + "Kill", e.Kill);
        saved.Add(key + "Death", e.Death);
        saved.Add(key + "Assist", e.Assist);
    }
}
