/*
 * Moves a projectile toward a target point each Run and applies its OnHit effects to live
 * targetable entities, emitting move and hit-effect events. While After is 0, every Run scans for
 * targets. A normal arrow hits only the closest one and completes. A penetrating one hits all
 * candidates and flies on along a fixed direction until it leaves the map. After completing, it
 * lingers a few Runs, then removes itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Arrow : Projectile
{
    public override string ID => RealID;

    /// <summary>
    /// Hit counts per target, kept across Runs; the count drives the 1/count coefficient.
    /// </summary>
    private Dictionary<Targetable, int> Attacked = new Dictionary<Targetable, int>();

    public int Speed;

    private string RealID;

    private Vector2Int To;
    private bool Complete;
    private bool Penetrate;
    private int After = 0;

    private List<ActionEffect> OnHit;
    private string HitEffect;
    private Vector2 Dir;
    private bool InitDir;

    public Arrow(string realID, string hitEffect, Targetable attacker, Vector2Int to, bool penetrate, List<ActionEffect> onHit) :
        base(attacker)
    {
        HitEffect = hitEffect;
        To = to;
        OnHit = onHit;
        RealID = realID;
        Penetrate = penetrate;
    }

    public override void Run()
    {
        // A penetrating arrow fixes its heading toward To on its first Run and keeps it even after
        // passing To.
        if (Penetrate && !InitDir)
        {
            Dir = To - Position;
            Dir.Normalize();
            InitDir = true;
        }

        if (After == 0)
        {
            List<Targetable> listOfAll = Game
                .GetAllLiveEntity<Targetable>()
                .Where(c => c.CanTarget && !c.IsDead && OnHit.TrueForAll(h => h.CanUseTo(new ActionTarget(Attacker, Position), new ActionTarget(c))))
                .ToList();

            Targetable closest = ListExt.MinBy(listOfAll, c => c.Distance(this));

            List<Targetable> applyList = new List<Targetable> { closest };
            
            if (closest == null)
                applyList = new List<Targetable>();
            
            if (Penetrate)
            {
                applyList = listOfAll.ToList();
            }

            foreach (Targetable target in applyList)
            {
                if (Attacked.ContainsKey(target))
                    Attacked[target] ++;
                else
                    Attacked.Add(target, 1);
                int attackedCount = Attacked[target];

                // Repeat hits weaken: the coefficients go 1, 1/2, 1/3, 1/4, and a fifth hit on the
                // same target applies nothing.
                if (attackedCount < 5)
                {
                    float coef = 1f / attackedCount;
                    foreach (ActionEffect effect in OnHit)
                    {
                        effect.Apply(new ActionTarget(Attacker, Position){Coef = coef}, new ActionTarget(target));
                    }

                    if (HitEffect != null)
                    {
                        Game.AddEvent(new EffectEvent(target.Name, Game.Frame, HitEffect, -1, Attacker.Position));
                    }

                    if (!Penetrate)
                        Complete = true;
                }
            }
        }

        if (Complete)
        {
            // Removal comes on the sixth completed Run, once After has counted up from 0 to 5.
            if (After >= 5)
                Game.RemoveEntity(this);

            After++;

            return;
        }

        // Snapping to To returns before After grows, so one more target scan runs on the next Run.
        // For example, going from (0,0) to (10,0) at Speed 4, it steps to (4,0), then (8,0), then
        // snaps.
        if (!Penetrate && Vector2IntExt.DistanceSq(Position, To) <= Speed * Speed)
        {
            Position = To;
            Game.AddEvent(new MoveEvent(Name, Game.Frame, Position, false));
            Complete = true;

            return;
        }

        Vector2 dir = To - Position;
        dir.Normalize();

        if (Penetrate)
            dir = Dir;

        dir *= Speed;

        Vector2Int towards = Vector2Int.RoundToInt((Vector2)Position + dir);

        Game.AddEvent(new MoveEvent(Name, Game.Frame, towards, false));

        Position = towards;

        if (Position.x < -50 || Position.y < -50 || Position.x > Game.Config.Setting.Width + 50 ||
            Position.y > Game.Config.Setting.Height + 50)
                Game.RemoveEntity(this);
    }
}
