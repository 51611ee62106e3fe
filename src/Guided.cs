/*
 * A homing projectile that moves Speed units a frame toward a fixed position or a live target. On
 * arrival it removes itself, applies its hit effects from the arrival point and reports a hit
 * visual. If it follows an entity and that entity dies, it disappears without applying anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class Guided : Projectile
{
    public int Speed;
    public string RealID;
    public override string ID => RealID;
    ActionTarget Target;
    List<ActionEffect> OnHit;
    string HitEffect;

    bool ByPos;

    public Guided(string realID, string hitEffect, int speed, Vector2Int position, Targetable attacker, ActionTarget target, List<ActionEffect> onHit, bool byPos) : base(attacker)
    {
        HitEffect = hitEffect;
        Speed = speed;
        Position = position;
        Target = target;
        OnHit = onHit;
        RealID = realID;
        ByPos = byPos;
    }

    public override void Run()
    {
        if(!ByPos && Target.Target.IsDead)
        {
            Game.RemoveEntity(this);
            return;
        }

        // ByPos aims at the stored position; otherwise the projectile follows the target entity as
        // it moves.
        Vector2Int targetPos = ByPos ? Target.Position : Target.Target.Position;

        // Arrival means being within one step; otherwise it takes one step toward the target and
        // reports it.
        if (Position.DistanceSq(targetPos) <= Speed * Speed)
        {
            Game.RemoveEntity(this);

            foreach (ActionEffect a in OnHit)
            {
                a.Apply(new ActionTarget(Attacker, targetPos), Target);
            }

            if(HitEffect != null)
            {
                // Entity targets get an effect event on the target; position targets also pass the
                // landing point.
                if(!ByPos)
                {
                    Game.AddEvent(new EffectEvent(Target.Target.Name, Game.Frame, HitEffect, -1, Attacker.Position));
                }
                else
                {
                    Game.AddEvent(new PosEffectEvent(Target.Target.Name, Game.Frame, HitEffect, -1, Attacker.Position, targetPos));
                }
            }
        }
        else
        {
            Vector2 move = (Vector2)(targetPos - Position);
            move.Normalize();
            move *= Speed;
            Vector2Int next = Vector2Int.RoundToInt(Position + move);
            Game.AddEvent(new MoveEvent(Name, Game.Frame, next, false));
            Position = next;
        }
    }
}
