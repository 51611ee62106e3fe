/// <summary>
/// Serializable EntityEvent that carries MaxHp, Hp, Shield and Poison integers together in one
/// record.
/// </summary>
[System.Serializable]
public class ChangeMaxHpEvent : EntityEvent
{
    public ChangeMaxHpEvent(int entity, int frame, int maxHp, int hp, int shield, int poison) : base(entity, frame)
    {
        MaxHp = maxHp;
        Hp = hp;
        Shield = shield;
        Poison = poison;
    }

    public int MaxHp;
    public int Hp;
    public int Shield;
    public int Poison;
}
