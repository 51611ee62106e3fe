/*
 * Marks a target for a caster and shows an effect tied to the caster while the mark lasts. It sets
 * the caster's Triggered flag when the target is attacked. It ends as soon as the caster's
 * TargetingCasterState points elsewhere or is gone.
 */
using UnityEngine;

public class TargetingState : State
{
    public Targetable Caster;
    public Targetable Self;
    public string Effect;
    private Vector2Int SpawnOffset;

    public override bool IsEnd => Caster.FindState<TargetingCasterState>()?.Target != Self;

    public TargetingState(Targetable caster, Targetable self, string effect, Vector2Int spawnOffset)
    {
        this.Caster = caster;
        this.Self = self;
        this.Effect = effect;
        this.SpawnOffset = spawnOffset;
    }

    public override void OnStart(Targetable c)
    {
        this.Self.Game.AddEvent(new EffectEvent(this.Self.Name, this.Self.Game.Frame, Effect, -1, this.Caster.Name, Vector2Int.zero, SpawnOffset));
    }

    public override void OnAttacked(Targetable attacker, Targetable attacked)
    {
        var c = this.Caster.FindState<TargetingCasterState>();
        // A stale mark whose caster has moved on must not set the flag meant for the new target.
        if (c?.Target != this.Self) return;

        c.Triggered = true;
    }

    public override void OnEnd(Targetable c)
    {
        this.Self.Game.AddEvent(new EffectEndEvent(Self.Name, this.Self.Game.Frame, Effect));
    }
}
