/*
 * An entity that applies a list of effects on a timer. Starting Delay frames after spawn, it fires
 * every Period frames, from its own position or from the attacker's when tied to the caster. When
 * the count runs out, or a tied caster dies, it reports its death and removes itself twenty frames
 * later.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomRunner : Entity
{
    public string RealID;
    public override string ID => RealID;
    int Period;
    int Delay;
    int SpawnFrame;
    Targetable Attacker;
    int RemainCount;
    int After;
    List<ActionEffect> Acts;
    bool WithCaster;

    public RandomRunner(string realID, int count, Targetable attacker, bool withCaster, int delay, int period, Vector2Int position, List<ActionEffect> acts) : base(attacker.Game)
    {
        Attacker = attacker;
        RemainCount = count;
        Acts = acts;
        RealID = realID;
        Delay = delay;
        Period = period;
        Position = position;
        WithCaster = withCaster;

        SpawnFrame = Attacker.Game.Frame;
    }

    public override void Run()
    {
        // After counts frames since the death event; removal comes when it reaches 20.
        if (After > 0)
        {

            After++;
            if (After >= 20)
            {
                Game.RemoveEntity(this);
            }

            return;
        }

        if ((RemainCount == 0 && After == 0 && Game.Frame >= SpawnFrame + Delay) || (WithCaster && Attacker.IsDead))
        {
            Game.AddEvent(new DeathEvent(Name, Game.Frame, null));
            After++;
            return;
        }

        // For example, spawning at 100 with a delay of 10 and a period of 5 fires at 110, 115 and
        // 120, and so on until the count reaches zero.
        if (this.Game.Frame >= SpawnFrame + Delay && (this.Game.Frame - SpawnFrame - Delay) % Period == 0)
        {
            RemainCount--;

            foreach (ActionEffect e in Acts)
            {
                // The target carries no entity and a zero position; only the source position
                // varies.
                e.Apply(new ActionTarget(Attacker, WithCaster ? Attacker.Position : Position), new ActionTarget(null, Vector2Int.zero));
            }
        }
    }
}
