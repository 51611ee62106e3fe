/// <summary>
/// Serializable EntityEvent holding the killer's team plus champion and name strings for both the
/// killer and the killed entity.
/// </summary>
[System.Serializable]
public class KillLogEvent : EntityEvent
{
    public KillLogEvent(int entity, int frame, TeamType killerTeam, string killerChamp, string killerName, string killedChamp, string killedName) : base(entity, frame)
    {
        KillerTeam = killerTeam;
        KillerChamp = killerChamp;
        KillerName = killerName;
        KilledChamp = killedChamp;
        KilledName = killedName;
    }

    public TeamType KillerTeam;
    public string KillerChamp;
    public string KillerName;
    public string KilledChamp;
    public string KilledName;
}
