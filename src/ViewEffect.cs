/*
 * Action effect that posts an EffectEvent with Name, Time, Offset and IsSeparate on the user or
 * the target, recording the user's name and position as its source.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "View", menuName = "ViewConfig/ViewEffect")]
public class ViewEffect : ActionEffect
{
    public string Name;
    public Vector2Int Offset;
    public int Time;
    public bool IsSeparate;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        var game = user.Target.Game;
        var type = this.TargetType;
        // A ReverseTargetState on the user flips which entity carries the effect.
        if (user.Target.HasState<ReverseTargetState>())
        {
            type = this.TargetType.Reverse();
        }

        var targetEntity = type == ActionTargetType.Self ? user.Target : target.Target;
        game.AddEvent(new EffectEvent(targetEntity.Name, game.Frame, this.Name, this.Time, user.Target.Name, user.Target.Position, Offset)
        {
            IsSeparate = IsSeparate
        });
    }
}
