/*
 * Create reads entry 0 of the save's TeamInfo and TodayData and copes with either being absent.
 * When both exist, it looks for this season's League that contains the team and copies its level,
 * the team's rank, wins, losses and set difference. Otherwise only the level is filled, from the
 * LeagueInfo listing the team, or 1.
 */
using System;

/// <summary>
/// The head of a save file, read alone by the save and load slots.
/// </summary>
[Serializable]
public class StorePreview
{
    public int Symbol;
    public CustomLogoData CustomLogo;
    public string Name;
    public int LeagueLevel;
    public int Year;
    public int Rank;
    public int Win;
    public int Lose;
    public int SetDiff;
    public int Gold;
    public int PlayTimeSecond;

    public static StorePreview Create(Store store, int playTimeSecond)
    {
        var team = store.Get<TeamInfo>(0);
        var today = store.Get<TodayData>(0);
        var preview = new StorePreview
        {
            Symbol = team?.Symbol ?? 0,
            CustomLogo = team?.CustomLogo ?? new CustomLogoData(),
            Name = team?.Name,
            Year = today?.Time.Season ?? 0,
            Gold = today?.Gold ?? 0,
            PlayTimeSecond = playTimeSecond,
        };
        var competition = team == null || today == null ? null : store.QuerySingle<Competition>(c => c is League && c.Season == today.Time.Season && c.Teams.Contains(team));
        if (competition != null)
        {
            var result = competition.GetMatchResult(team);
            preview.LeagueLevel = competition.Info.Level;
            preview.Rank = competition.GetRank(team);
            preview.Win = result.Win;
            preview.Lose = result.Lose;
            // For example, 12 sets won and 7 lost give SetDiff 5.
            preview.SetDiff = result.WinSet - result.LoseSet;
        }
        else
        {
            // With no team the predicate matches nothing, so the level falls back to 1.
            preview.LeagueLevel = store.QuerySingle<LeagueInfo>(l => team != null && l.Teams.Contains(team))?.Level ?? 1;
        }
        return preview;
    }
}
