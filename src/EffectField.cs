using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A field on the ground: its enter effects hit each unit once when it is first reached, its
/// effects fire every Period frames, and its end effects fire when it ends, after Duration frames
/// or AfterDead frames after its caster's death.
/// </summary>
public class EffectField : Entity
{
    private readonly string FieldName;
    private readonly int Duration;
    private readonly int Period;
    private readonly int AfterDead;
    private readonly Champion Caster;
    private readonly List<ActionEffect> Effects;
    private readonly List<ActionEffect> EnterEffects;
    private readonly List<ActionEffect> EndEffects;
    private readonly HashSet<Targetable> Entered = new HashSet<Targetable>();
    private int CasterDeadFrame = -1;

    public override string ID => FieldName;
    public override EntitySpawnData SpawnData => new EffectFieldSpawnData(ID, Name, ViewName, Range);

    /// <summary>
    /// The widest reach among its effects.
    /// </summary>
    public int Range
    {
        get
        {
            int range = 0;
            foreach (List<ActionEffect> list in new[] { Effects, EnterEffects, EndEffects })
            {
                foreach (ActionEffect effect in list)
                {
                    if (effect is IRange r) range = Mathf.Max(range, r.GetEffectRange());
                }
            }
            return range;
        }
    }

    /// <summary>
    /// useSelfPos sets the field down where the caster stands instead of at pos.
    /// </summary>
    public EffectField(string name, int duration, int period, int afterDead, bool useSelfPos, Vector2Int pos, Champion caster, List<ActionEffect> effects, List<ActionEffect> enterEffects, List<ActionEffect> endEffects) : base(caster.Game)
    {
        FieldName = name;
        Duration = duration;
        Period = Mathf.Max(1, period);
        AfterDead = afterDead;
        Caster = caster;
        Position = useSelfPos ? caster.Position : pos;
        Effects = effects;
        EnterEffects = enterEffects;
        EndEffects = endEffects;
    }

    ActionTarget User => new ActionTarget(Caster, Position);

    public override void Run()
    {
        if (Caster.IsDead && CasterDeadFrame < 0) CasterDeadFrame = Game.Frame;
        bool end = Game.Frame >= StartFrame + Duration || CasterDeadFrame >= 0 && Game.Frame >= CasterDeadFrame + AfterDead;
        if (end)
        {
            foreach (ActionEffect effect in EndEffects) effect.Apply(User, new ActionTarget(Caster, Position));
            Game.RemoveEntity(this);
            return;
        }

        foreach (Targetable target in Game.GetAllLiveEntity<Targetable>(t => !t.IsDead && !Entered.Contains(t)))
        {
            foreach (ActionEffect effect in EnterEffects)
            {
                if (!effect.CanUseTo(User, new ActionTarget(target))) continue;
                effect.Apply(User, new ActionTarget(target));
                Entered.Add(target);
            }
        }

        if ((Game.Frame - StartFrame) % Period == 0)
        {
            foreach (ActionEffect effect in Effects) effect.Apply(User, new ActionTarget(Caster, Position));
        }
    }
}
