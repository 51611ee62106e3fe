/*
 * An ultimate projectile that orbits its attacker in phases. Phase 0 flies to a point MoveRadius
 * from the attacker at Angle, and phase 1 pauses for five frames. Phase 2 circles the attacker,
 * hitting enemies in range on even frames while Duration counts down. Phase 3 pauses again, and
 * phase 4 flies back and removes itself near the attacker. Running out of duration, or the
 * attacker's death, during phases 0 to 2 jumps to phase 3. Stop counts pause frames, and its name
 * is the flag reported to the view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UltBoomerang : Projectile
{
    string RealID;
    public override string ID => RealID;
    int Speed;
    int MoveRadius;
    int Duration;

    List<ActionEffect> OnHit;

    float Angle;
    int DamageRange;

    /// <summary>
    /// The phases are 0 approach, 1 pause, 2 orbit, 3 pause and 4 return.
    /// </summary>
    int Phase;
    int Stop;

    public UltBoomerang(string realID, int speed, int radius, int duration, float angle, Targetable attacker, List<ActionEffect> onHit, int damageRange) : base(attacker)
    {
        RealID = realID;
        Speed = speed;
        Angle = angle;
        OnHit = onHit;
        DamageRange = damageRange;
        MoveRadius = radius;
        Duration = duration;
    }

    public override void Run()
    {
        // Damage is dealt only during the orbit.
        if(Phase == 2) CheckAttack();
        Move();
    }

    void CheckAttack()
    {
        if (Game.Frame % 2 != 0) return;

        foreach (var c in Game.GetAllLiveEntity<Targetable>(null).Where(c => c.CanTarget && c.Team != Attacker.Team && !c.IsDead && c.Distance(this) <= DamageRange * DamageRange).ToList())
        {
            foreach (ActionEffect e in OnHit)
            {
                e.Apply(new ActionTarget(Attacker, Position), new ActionTarget(c));
            }
        }
    }

    void Move()
    {
        if(Phase < 3)
        {
            // This also applies in phases 0 and 1, so the attacker's death there skips straight to
            // phase 3.
            if (Duration == 0 || Attacker.IsDead)
            {
                Phase = 3;
                Game.AddEvent(new FlagEvent(Name, Game.Frame, nameof(Stop), false));
                Stop = 5;
            }
        }

        if (Phase == 0)
        {
            Vector2 round = Attacker.Position + MoveRadius * new Vector2(Mathf.Cos(Angle), Mathf.Sin(Angle));

            // Within one step, the projectile snaps onto the orbit point and starts the first
            // pause.
            if (Vector2.Distance(round, Position) <= Speed)
            {
                Position = Vector2Int.RoundToInt(round);
                Phase = 1;
                Stop = 5;
            }
            else
            {
                Vector2 move = round - (Vector2)Position;
                move.Normalize();
                Position += Vector2Int.RoundToInt(move * Speed);
            }

            Game.AddEvent(new MoveEvent(Name, Game.Frame, Position, false));
        }
        else if(Phase == 1)
        {
            Stop--;
            if(Stop == 0)
            {
                Phase = 2;
                Game.AddEvent(new FlagEvent(Name, Game.Frame, nameof(Stop), true));
            }
        }
        else if(Phase == 2)
        {
            // An angular step of Speed / MoveRadius keeps the orbit at about Speed units a frame:
            // speed 20 and radius 200 give 0.1 radians.
            float speed = (float)Speed / MoveRadius;
            Angle += speed;
            Vector2 offset = MoveRadius * new Vector2(Mathf.Cos(Angle), Mathf.Sin(Angle));

            // The orbit centres on the attacker's current position each frame.
            Position = Vector2Int.RoundToInt(Attacker.Position + offset);
            Game.AddEvent(new MoveEvent(Name, Game.Frame, Position, false));

            Duration--;
        }
        else if(Phase == 3)
        {
            Stop--;
            if(Stop == 0)
            {
                Phase = 4;
            }
        }
        else
        {
            // The return chases the attacker's current position and removes the projectile once
            // within one step.
            Vector2Int pos = Attacker.Position;
            if (Vector2.Distance(pos, Position) <= Speed)
            {
                Game.RemoveEntity(this);
                return;
            }

            Vector2 move = (Vector2)(pos - Position);
            move.Normalize();
            Position += Vector2Int.RoundToInt(move * Speed);

            Game.AddEvent(new MoveEvent(Name, Game.Frame, Position, false));
        }
    }
}
