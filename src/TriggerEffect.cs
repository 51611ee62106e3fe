/*
 * Action effect that posts a TriggerEvent with its Name and Audio at the current game frame, aimed
 * at the user or the target.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Trigger", menuName = "ViewConfig/TriggerEffect")]
public class TriggerEffect : ActionEffect
{
    public string Name;
    public string Audio;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        var game = user.Target.Game;
        var type = this.TargetType;
        // A ReverseTargetState on the user swaps which side gets the event.
        if (user.Target.HasState<ReverseTargetState>())
        {
            type = this.TargetType.Reverse();
        }

        if (type == ActionTargetType.Self)
        {
            game.AddEvent(new TriggerEvent(user.Target.Name, game.Frame, this.Name, Audio));
            return;
        }

        game.AddEvent(new TriggerEvent(target.Target.Name, game.Frame, this.Name, Audio));
    }
}
