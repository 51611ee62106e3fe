/// <summary>
/// Event-match rule that changes every champion by a percent of its own stats: Attack and Defence,
/// the base attack's cooldown (AttackFrame) and the skill's cooldown (SkillFrame); MoveSpeed is a
/// flat bonus.
/// </summary>
public class PatchRule : GameRule
{
    public int MoveSpeed;
    public int SkillFrame;
    public int Attack;
    public int AttackFrame;
    public int Defence;

    public override PatchData UpdatePatch(GameConfig config, PatchData normal)
    {
        ChampionInfo info = config.GetEntity<ChampionInfo>(normal.Name);
        if (info == null) return normal;

        return normal.Merge(new PatchData(normal.Name)
        {
            MoveSpeed = MoveSpeed,
            Attack = (info.Attack + normal.Attack) * Attack / 100,
            Defence = (info.Defence + normal.Defence) * Defence / 100,
            AttackSpeed = (Delay(info, "BaseAttack") + normal.AttackSpeed) * AttackFrame / 100,
            SkillCool = (Delay(info, "Skill") + normal.SkillCool) * SkillFrame / 100,
        });
    }

    /// <summary>
    /// The action's cooldown in frames; for a switch, the cooldown of its first action.
    /// </summary>
    static int Delay(ChampionInfo info, string name)
    {
        ActionBase action = info.GetAction<ActionBase>(name);
        if (action is Action a) return a.Delay;
        if (action is ActionSwitch s && s.Actions.Count > 0) return s.Actions[0].Delay;
        return 0;
    }
}
