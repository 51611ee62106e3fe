/// <summary>
/// Serializable EntityEvent carrying a Name, an integer Type, a Count and a Caster id.
/// </summary>
[System.Serializable]
public class RandomStateEvent : EntityEvent
{
    public RandomStateEvent(int entity, int frame, int caster, string name, int type, int count) : base(entity, frame)
    {
        Name = name;
        Type = type;
        Count = count;
        Caster = caster;
    }

    public string Name;
    public int Type;
    public int Count;
    public int Caster;
}
