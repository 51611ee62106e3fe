/*
 * Drops an EffectRunner entity at the user's position that carries Duration, Delay, Period and the
 * Effects list, and reports its spawn at the current frame. GetOnHitEffect exposes the same
 * Effects list, and usability comes from the base class.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Runner", menuName = "Config/RunnerEffect")]
public class RunnerEffect : ActionEffect, IOnHit, IActionEffectOption
{
    public string Name;
    public int Duration;
    public int Period;
    public int Delay;
    public List<ActionEffect> Effects;
    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        var pos = user.Target.Position;
        var runner = new EffectRunner(Name, Duration, user.Target, Delay, Period, pos, Effects);
        var game = user.Target.Game;
        game.AddEntity(runner);
        game.AddEvent(new SpawnEvent(runner.Name, game.Frame, pos));
    }

    public List<ActionEffect> GetOnHitEffect()
    {
        return Effects;
    }
}
