/// <summary>
/// Serializable EntityEvent with an optional Effect string that stays null unless it is given.
/// </summary>
[System.Serializable]
public class DeathEvent : EntityEvent
{
    public string Effect;
    
    public DeathEvent(int entity, int frame, string effect = null) : base(entity, frame)
    {
        Effect = effect;
    }
}
