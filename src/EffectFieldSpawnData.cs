/// <summary>
/// Spawn data of a field: its radius, so the view can size the area.
/// </summary>
[System.Serializable]
public class EffectFieldSpawnData : EntitySpawnData
{
    public int Range;

    public EffectFieldSpawnData(string id, int name, string viewName, int range) : base(id, name, viewName)
    {
        Range = range;
    }
}
