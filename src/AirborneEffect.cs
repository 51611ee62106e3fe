/*
 * Only a living target without super armor is affected. It interacts with the user, gains an
 * AirborneState for Duration, and the game receives an AirborneEvent from the user's position.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Airborne", menuName = "Config/AirborneEffect")]
public class AirborneEffect : ActionEffect
{
    public int Duration;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        if (target.Target.IsDead || target.Target.SuperArmor)
        {
            return;
        }

        target.Target.Interact(user.Target);

        Game game = user.Target.Game;

        target.Target.AddState(new AirborneState(game, Duration));
        game.AddEvent(new AirborneEvent(target.Target.Name, game.Frame, Duration, user.Position));
    }
}
