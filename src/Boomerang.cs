/*
 * A projectile that flies to a point and back to its attacker, hitting enemies on the way. Run
 * checks for hits and then moves. The outward leg is either straight or a half circle around the
 * midpoint of the start and the target. Reaching the target, or finishing the arc, starts the
 * return, which can first hold still for StopTime frames. Enemies in range are hit on even frames
 * with a shrinking coefficient, and the projectile removes itself near the attacker.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Boomerang : Projectile
{
    string RealID;
    public override string ID => RealID;
    public int Speed;
    Vector2Int To;
    Vector2Int Start;
    List<ActionEffect> OnHit;
    int Attacked;
    bool IsReturn;
    bool CircleMove;

    float StartAngle;
    float Angle;

    int StopTime;
    int DamageRange;

    public Boomerang(string realID, int speed, Targetable attacker, Vector2Int to, List<ActionEffect> onHit, bool circleMove, int stopTime, int damageRange) : base(attacker)
    {
        RealID = realID;
        Speed = speed;
        To = to;
        OnHit = onHit;
        CircleMove = circleMove;
        Start = attacker.Position;
        StopTime = stopTime;
        DamageRange = damageRange;

        // StartAngle points from the midpoint back to the start, where the circular path begins.
        Vector2 mid = Vector2.Lerp(Start, To, 0.5f);
        float dx = Start.x - mid.x;
        float dy = Start.y - mid.y;
        StartAngle = Mathf.Atan2(dy, dx);
    }

    public override void Run()
    {
        CheckAttack();
        Move();
    }

    void CheckAttack()
    {
        // Hits are checked only on even frames.
        if(Game.Frame % 2 != 0) return;

        foreach (var c in Game.GetAllLiveEntity<Targetable>(null).Where(c => c.CanTarget && c.Team != Attacker.Team && !c.IsDead && c.Distance(this) <= DamageRange * DamageRange).ToList())
        {
            Attacked++;
            // Each hit on any target lowers the coefficient: 1, then 1/4, then 1/7 for the first
            // three hits.
            float coef = 1.0f / (3*Attacked - 2);
            foreach(ActionEffect e in OnHit)
            {
                e.Apply(new ActionTarget(Attacker, Position) { Coef = coef }, new ActionTarget(c));
            }
        }
    }

    void Move()
    {
        // On the return leg the projectile first waits StopTime frames, then reports the end of
        // the stop.
        if(IsReturn && StopTime > 0)
        {
            StopTime--;
            if(StopTime == 0) Game.AddEvent(new FlagEvent(Name, Game.Frame, "Stop", false));

            return;
        }

        if(CircleMove && !IsReturn)
        {
            MoveByCircle();
            return;
        }

        Vector2 move = (IsReturn ? Attacker.Position - Position : To - Position);
        move.Normalize();
        move *= Speed;
        Vector2Int next = Vector2Int.RoundToInt(Position + move);

        Game.AddEvent(new MoveEvent(Name, Game.Frame, next, false));

        Position = next;

        // Coming within one step of the target ends the outward leg.
        if(!IsReturn && Position.DistanceSq(To) <= Speed * Speed)
        {
            ToReturnPhase();
        }

        // The return leg chases the attacker's current position and removes the projectile once
        // within one step of it.
        if (IsReturn && Position.DistanceSq(Attacker.Position) <= Speed * Speed)
        {
            Game.RemoveEntity(this);
            return;
        }
    }

    void ToReturnPhase()
    {
        IsReturn = true;
        Game.AddEvent(new FlagEvent(Name, Game.Frame, "Stop", true));
    }

    void MoveByCircle()
    {
        Vector2 mid = Vector2.Lerp(Start, To, 0.5f);
        float w = Vector2.Distance(mid, Start);
        // The angular step is Speed divided by the radius, so the arc covers about Speed units a
        // frame. Angle is capped at pi, half a circle, which triggers the return.
        float speed = Speed / w;

        Angle = Mathf.Min(Angle + speed, Mathf.PI);
        Vector2 next = new Vector2(mid.x + w * Mathf.Cos(Angle + StartAngle), mid.y + w * Mathf.Sin(Angle + StartAngle));

        if (Angle == Mathf.PI)
        {
            ToReturnPhase();
        }

        Vector2Int nn = Vector2Int.RoundToInt(next);
        Game.AddEvent(new MoveEvent(Name, Game.Frame, nn, false));

        Position = nn;
    }
}
