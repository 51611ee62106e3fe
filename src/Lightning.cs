/*
 * Provides a delayed strike on one entity that can chain to others. Delay frames after its start
 * it applies its effects to the target. When chaining, it spawns a new Lightning at the target's
 * position, aimed at the nearest live member of the target's team that has not been hit and is in
 * range, and copies the set of entities already hit. Each strike entity removes itself ten frames
 * after its hit frame. LightningSpawnData carries the target's name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class LightningSpawnData : EntitySpawnData
{
    /// <summary>
    /// The name of the struck entity.
    /// </summary>
    public int Target;

    public LightningSpawnData(string id, int name, string viewName, int target) : base(id, name, viewName)
    {
        Target = target;
    }
}

public class Lightning : Projectile
{
    public int Delay;
    public bool IsChain;
    public int ChainRange;
    public string RealID;
    public override string ID => RealID;
    public readonly Targetable Target;
    readonly List<ActionEffect> OnHit;
    readonly string HitEffect;
    /// <summary>
    /// The entities already struck along this chain, so no one is struck twice.
    /// </summary>
    readonly HashSet<Targetable> Hit = new HashSet<Targetable>();
    public override EntitySpawnData SpawnData => new LightningSpawnData(ID, Name, ViewName, Target.Name); 

    public Lightning(string realID, Targetable attacker, Targetable target, List<ActionEffect> onHit, Vector2Int startFrom, string hitEffect, int delay, bool isChain, int chainRange) : base(attacker)
    {
        RealID = realID;

        Target = target;
        OnHit = onHit;
        HitEffect = hitEffect;
        Delay = delay;
        IsChain = isChain;
        ChainRange = chainRange;
        Position = startFrom;
        Hit.Add(Target);
    }

    public override void Run()
    {
        // Removal comes ten frames after the strike frame, whether or not the strike landed.
        if(Game.Frame == StartFrame + Delay + 10)
        {
            Game.RemoveEntity(this);
            return;
        }
        else if(Game.Frame == StartFrame + Delay)
        {
            // A dead target ends the chain with no effects; the entity still removes itself later.
            if(Target.IsDead)
            {
                return;
            }

            foreach (ActionEffect a in OnHit)
            {
                a.Apply(new ActionTarget(Attacker), new ActionTarget(Target));
            }

            if (this.HitEffect != null)
            {
                Game.AddEvent(new EffectEvent(Target.Name, Game.Frame, HitEffect, -1, -1, Target.Position, Vector2Int.zero));
            }

            if (!IsChain) return;

            var next = Game.GetAllLiveEntity<Targetable>(t => t.CanTarget && !t.IsDead && Target.Team == t.Team && !Hit.Contains(t)).MinBy(t => t.Distance(Target));

            // Distance is compared with the squared chain range; if no candidate is in range, the
            // chain stops.
            if (next == null || next.Distance(Target) > ChainRange * ChainRange) return;

            Lightning l = new Lightning(RealID, Attacker, next, OnHit, Target.Position, HitEffect, Delay, IsChain, ChainRange);
            // The new strike's constructor adds its own target, and this loop copies every earlier
            // one.
            foreach (Targetable c in Hit)
                l.Hit.Add(c);

            Game.AddEvent(new SpawnEvent(l.Name, Game.Frame, l.Position));
            Game.AddEntity(l);
        }
    }
}
