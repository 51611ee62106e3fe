/*
 * Holds one champion stat row per champion played in a competition. Add registers new champion
 * names from a game, feeds the game to every row, then sends the whole object to clients.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CompetitionChampionStat : Savable
{
    public int CompetitionID;

    public Competition Competition => Store.Global.Get<Competition>(CompetitionID);

    public List<ChampionRankStat> Stat = new List<ChampionRankStat>();

    public CompetitionChampionStat(Competition c)
    {
        CompetitionID = c.ID;
    }

    public void Add(GameStat stat)
    {
        // Registering first means a champion first seen in this game still gets this game counted.
        foreach (var champ in stat.ChampStat)
            AddStat(champ.Stat.Champion);

        foreach (var s in Stat)
            s.Add(stat);

        NetworkHandler.Instance.BroadcastToClient(new SyncCompetitionChampionStatPacket() { ID = ID, Stat = this });
    }

    void AddStat(string name)
    {
        if (Stat.Find(s => s.Name == name) != null)
            return;

        Stat.Add(new ChampionRankStat(null, name));
    }

    /// <summary>
    /// An unknown name yields a fresh empty row that is not added to Stat.
    /// </summary>
    public ChampionRankStat GetStat(string name)
        => Stat.Find(s => s.Name == name) ?? new ChampionRankStat(null, name);
}
