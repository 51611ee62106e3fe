/// <summary>
/// Per-stat coefficients of a buff that grows with the caster's Magic (see StatBuff.Add).
/// </summary>
[System.Serializable]
public class StatBuffCoef
{
    public float Attack;
    public float Magic;
    public float Defence;
    public float MaxHp;
    public float AttackSpeed;
    public float SkillSpeed;
    public float MoveSpeed;
    public float Vamp;
}
