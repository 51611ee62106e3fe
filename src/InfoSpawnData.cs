/// <summary>
/// Spawn data of a champion: the champion asset's name for its overlay, and whether it is a
/// necromancer's ult copy (drawn recoloured).
/// </summary>
[System.Serializable]
public class InfoSpawnData : TargetableSpawnData
{
    public string InfoName;
    public bool NecromancerUltSpawn;

    public InfoSpawnData(string id, int name, string viewName, TeamType team, string infoName, bool necromancerUltSpawn) : base(id, name, viewName, team)
    {
        InfoName = infoName;
        NecromancerUltSpawn = necromancerUltSpawn;
    }
}
