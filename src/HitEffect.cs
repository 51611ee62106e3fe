/*
 * Affects only a living target without super armor. The target interacts with the user, gains a
 * HitState for Duration, and a HitEvent is sent from the user's position. When Effect is set, an
 * EffectEvent also follows, tied to the user's name and offset by EffectOffset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Hit", menuName = "Config/HitEffect")]
public class HitEffect : ActionEffect
{
    public int Duration;
    public string Effect;
    public Vector2Int EffectOffset;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        Game game = user.Target.Game;

        if (target.Target.IsDead || target.Target.SuperArmor)
        {
            return;
        }

        target.Target.Interact(user.Target);
        target.Target.AddState(new HitState(game, Duration, Effect));
        game.AddEvent(new HitEvent(target.Target.Name, game.Frame, Duration, user.Position));

        if(Effect != "") {
            game.AddEvent(new EffectEvent(target.Target.Name, game.Frame, Effect, Duration, user.Target.Name, user.Position, EffectOffset));
        }
    }
}
