/// <summary>
/// Serializable EntityEvent that adds one integer Damage to its entity and frame.
/// </summary>
[System.Serializable]
public class PoisonDamageEvent : EntityEvent
{
    public PoisonDamageEvent(int entity, int frame, int damage) : base(entity, frame)
    {
        Damage = damage;
    }

    public int Damage;
}
