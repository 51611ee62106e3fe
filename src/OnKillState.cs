/*
 * When OnKillInteract reports a kill, applies each effect from the caster to the target passed in.
 * It can be limited to kills made by the caster, or to targets that are a Champion. It lasts
 * Duration frames from construction, or never ends when permanent.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnKillState : State
{
    readonly Game Game;
    readonly int StartFrame, Duration;
    public readonly List<ActionEffect> Effects;
    readonly bool Permanent;
    readonly Targetable Caster;
    bool OnlyKiller;
    bool OnlyChampion;

    public override bool IsPermanent => Permanent;
    public override bool IsEnd => !this.IsPermanent && this.Game.Frame >= StartFrame + Duration;

    public OnKillState(Game game, int duration, bool isPermanent, bool onlyKiller, bool onlyChampion, Targetable caster, List<ActionEffect> effects)
    {
        this.Game = game;
        this.StartFrame = this.Game.Frame;
        this.Duration = duration;
        this.Permanent = isPermanent;
        this.Effects = effects;
        this.Caster = caster;
        this.OnlyKiller = onlyKiller;
        this.OnlyChampion = onlyChampion;
    }

    public override void OnKillInteract(Targetable c, Targetable killer)
    {
        // Both filters run before any effect, so a rejected kill applies nothing at all.
        if (OnlyKiller && killer != Caster) return;
        if (OnlyChampion && !(c is Champion)) return;

        foreach (var e in Effects)
        {
            e.Apply(new ActionTarget(Caster), new ActionTarget(c));
        }
    }
}
