/*
 * Each Run compares Game.Frame with StartFrame. Past the duration the runner removes itself from
 * the game; before NextApply it waits; otherwise it schedules the next period and applies every
 * effect, with the caster at this position as both source and target.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Applies its effects from a fixed point, first after Delay frames and then every Period frames,
/// until Duration frames have passed.
/// </summary>
public class EffectRunner : Entity
{
    private readonly string RunnerName;
    private readonly int Duration;
    private readonly int Period;
    private readonly Targetable Caster;
    private readonly List<ActionEffect> Effects;
    private int NextApply;

    public override string ID => RunnerName;

    public EffectRunner(string name, int duration, Targetable caster, int delay, int period, Vector2Int pos, List<ActionEffect> effects) : base(caster.Game)
    {
        RunnerName = name;
        Duration = duration;
        Caster = caster;
        Period = Mathf.Max(1, period);
        Position = pos;
        Effects = effects;
        // Delay is raised to at least 1, so nothing fires in the start frame. For example,
        // StartFrame 100, delay 0 and period 5 fire at 101, 106, 111 and so on.
        NextApply = StartFrame + Mathf.Max(1, delay);
    }

    public override void Run()
    {
        if (Game.Frame > StartFrame + Duration)
        {
            Game.RemoveEntity(this);
            return;
        }
        if (Game.Frame < NextApply) return;
        NextApply += Period;

        foreach (ActionEffect effect in Effects)
        {
            effect.Apply(new ActionTarget(Caster, Position), new ActionTarget(Caster, Position));
        }
    }
}
