/*
 * A short-lived entity that applies its magic effect from its own position on its sixth Run and
 * removes itself on its eleventh.
 */
using UnityEngine;

public class Fireball : Entity
{
    public override string ID => "Fireball";
    public MagicEffect Magic;
    public ActionTarget Target;
    Targetable Attacker;

    public Fireball(Targetable attacker, ActionTarget target, MagicEffect magic) : base(attacker.Game)
    {
        Attacker = attacker;
        Target = target;
        Magic = magic;
    }

    /// <summary>
    /// Counts Run calls, not game frames.
    /// </summary>
    int frame;
    public override void Run()
    {
        if(frame == 5)
        {
            Magic.Apply(new ActionTarget(Attacker, Position), Target);
        }

        if(frame == 10)
        {
            Game.RemoveEntity(this);
            return;
        }

        frame++;
    }
}
