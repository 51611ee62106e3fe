using System.Collections.Generic;

/// <summary>
/// Sets up a new single-player career in Store.Global (the way TestStarter does for a chosen level).
/// </summary>
public static class GameData
{
    /// <summary>
    /// Gold a career starts with (the default start gold of a multiplayer league too).
    /// </summary>
    public const int StartGold = 500;

    public static void CreateNewGame(TeamInfo team, string coach, int hair, Config config, HairConfig hairConfig, GamePlusData plus = null)
    {
        var store = Store.Global;
        store.Reset();
        // Names first: the TodayData constructor draws from the pool.
        store.Add(new NameData());
        var today = new TodayData(StartGold, TodayData.FirstSeason);
        store.Add(today);
        today.CoachName = coach;
        today.CoachHair = hair;
        // The match tutorial is done already for a New Game+ career.
        today.IsPlayTutorial = plus != null;
        if (plus != null)
        {
            today.PlayerCount = plus.PlayerCount;
            store.Add(plus);
        }

        store.Add(new PatchOrderData());
        store.Add(new ChampionPatch());
        store.Add(new EventData());
        store.Add(new UIData());
        store.Add(new AIGrowthData());
        store.Add(new KeepData());
        store.Get<PatchOrderData>(0).InitPatchOrder(today, plus, config.Game);

        // The player's team is team 0, with the start members.
        team.Hair = hair;
        store.Add(team);
        foreach (var member in config.StartMember)
            team.AddAthlete(member.CreateAthlete(hairConfig));

        foreach (var league in new List<LeagueConfig> { config.Amateur, config.SemiPro, config.Pro2, config.Pro })
            league.CreateLeage(league == config.Amateur);
        today.Worlds = config.Worlds.CreateTeams();

        TodayData.StartGame();
        store.SaveFile();
    }
}
