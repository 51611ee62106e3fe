/// <summary>
/// A set of stat changes; a unit's stats add up the buffs of all its running AddStatStates.
/// </summary>
[System.Serializable]
public class StatBuff
{
    public int Attack;
    public int Magic;
    public int Defence;
    public int MaxHp;
    public int AttackSpeed;
    public int SkillSpeed;
    public int MoveSpeed;
    public int MoveSpeedMult;
    public int DefenceIgnore;
    public int Vamp;
    public int HealMult;
    public int HealedMult;
    public int TankMult;
    public bool SuperArmor;
    public bool NoTarget;
    public bool NoDispel;

    /// <summary>
    /// Sums another buff into this one, field by field, so several buffs fold into one running
    /// total. The numbers are added and each flag is ORed, so a flag stays on once any added buff
    /// sets it.
    /// </summary>
    public void Add(StatBuff other)
    {
        // A null buff adds nothing, so a caller can pass a state that has no buff.
        if (other == null) return;
        Attack += other.Attack;
        Magic += other.Magic;
        Defence += other.Defence;
        MaxHp += other.MaxHp;
        AttackSpeed += other.AttackSpeed;
        SkillSpeed += other.SkillSpeed;
        MoveSpeed += other.MoveSpeed;
        MoveSpeedMult += other.MoveSpeedMult;
        DefenceIgnore += other.DefenceIgnore;
        Vamp += other.Vamp;
        HealMult += other.HealMult;
        HealedMult += other.HealedMult;
        TankMult += other.TankMult;
        // Flags are ORed, not added, so two buffs that both set SuperArmor still give just true.
        SuperArmor |= other.SuperArmor;
        NoTarget |= other.NoTarget;
        NoDispel |= other.NoDispel;
    }

    /// <summary>
    /// Adds the part that scales with the user's Magic, one coefficient per stat.
    /// </summary>
    public void Add(Targetable user, StatBuffCoef coef)
    {
        if (coef == null) return;
        // Magic is read once and scales each coefficient, then the product is cut toward zero by
        // the int cast. For example, coef.Attack 0.25 with Magic 30 gives 7.5, which adds 7.
        // MoveSpeedMult, the other multipliers and the flags have no coefficient and stay
        // unchanged.
        int magic = user.Magic;
        Attack += (int)(coef.Attack * magic);
        Magic += (int)(coef.Magic * magic);
        Defence += (int)(coef.Defence * magic);
        MaxHp += (int)(coef.MaxHp * magic);
        AttackSpeed += (int)(coef.AttackSpeed * magic);
        SkillSpeed += (int)(coef.SkillSpeed * magic);
        MoveSpeed += (int)(coef.MoveSpeed * magic);
        Vamp += (int)(coef.Vamp * magic);
    }

    /// <summary>
    /// A copy with every number scaled to percent of its value; the flags are kept.
    /// </summary>
    public StatBuff Ratio(int percent)
    {
        // Each number is multiplied before it is divided, and the integer division cuts toward
        // zero. For example, Attack 15 at 50 percent gives 750 / 100 = 7, and -15 gives -7.
        return new StatBuff
        {
            Attack = Attack * percent / 100,
            Magic = Magic * percent / 100,
            Defence = Defence * percent / 100,
            MaxHp = MaxHp * percent / 100,
            AttackSpeed = AttackSpeed * percent / 100,
            SkillSpeed = SkillSpeed * percent / 100,
            MoveSpeed = MoveSpeed * percent / 100,
            MoveSpeedMult = MoveSpeedMult * percent / 100,
            DefenceIgnore = DefenceIgnore * percent / 100,
            Vamp = Vamp * percent / 100,
            HealMult = HealMult * percent / 100,
            HealedMult = HealedMult * percent / 100,
            TankMult = TankMult * percent / 100,
            SuperArmor = SuperArmor,
            NoTarget = NoTarget,
            NoDispel = NoDispel,
        };
    }
}
