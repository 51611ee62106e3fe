/*
 * A summoned entity that uses one effect again and again. Every AttackSpeed frames it gathers each
 * live entity the effect can be used on and reports an attack toward the first one. Act.ApplyFrame
 * frames later it applies the effect to all of them with a shared coefficient. It dies after
 * Duration frames or with its caster, and it is removed more than twenty frames after that.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SpritSpawnData : EntitySpawnData
{
    public int Range;

    public SpritSpawnData(string id, int name, string viewName, int range) : base(id, name, viewName)
    {
        Range = range;
    }
}

public class Sprit : Entity
{
    public string RealID;
    public override string ID => RealID;
    public override EntitySpawnData SpawnData => new SpritSpawnData(ID, Name, ViewName, Range);
    public int Duration;
    int LastUseFrame;
    public int AttackSpeed;
    int SpawnFrame;
    bool LiveWithCaster;

    /// <summary>
    /// Starts well in the past so no pending use matches at spawn.
    /// </summary>
    int UseFrame = -100;
    /// <summary>
    /// A far-future value that means the entity is still alive.
    /// </summary>
    int DeadFrame = 9999;
    List<Targetable> UseTargets = new List<Targetable>();
    string AttackAudio;

    Targetable Attacker;
    ActionEffect Act;

    public Sprit(string realID, string audio, int duration, bool liveWithCaster, int attackSpeed, Vector2Int position, Targetable attacker, ActionEffect act) : base(attacker.Game)
    {
        Attacker = attacker;
        AttackAudio = audio;
        Duration = duration;
        LiveWithCaster = liveWithCaster;
        Act = act;
        Position = position;
        RealID = realID;
        AttackSpeed = attackSpeed;

        LastUseFrame = Attacker.Game.Frame;
        SpawnFrame = Attacker.Game.Frame;
    }

    public int Range => (Act as IRange).GetEffectRange();

    public override void Run()
    {
        if(DeadFrame <= Game.Frame)
        {
            if(DeadFrame + 20 < Game.Frame)
            {
                Game.RemoveEntity(this);
            }

            return;
        }

        // Exact equality: death by duration happens only on the spawn frame plus Duration.
        if (SpawnFrame + Duration == Game.Frame || (LiveWithCaster && Attacker.IsDead))
        {
            Game.AddEvent(new DeathEvent(Name, Game.Frame, null));
            DeadFrame = Game.Frame;
            return;
        }

        if (UseTargets.Count > 0 && Game.Frame == UseFrame + Act.ApplyFrame)
        {
            foreach (Targetable u in UseTargets)
            {
                // The coefficient is split evenly, so with three targets each gets 1/3.
                Act.Apply(new ActionTarget(Attacker, Position) { Coef = 1f / Mathf.Max(1f, UseTargets.Count)}, new ActionTarget(u));
            }

            UseTargets.Clear();
        }

        // A cooldown from the last use. Targets chosen below wait in UseTargets until the apply
        // frame.
        if (Game.Frame < LastUseFrame + AttackSpeed) return;

        UseTargets = Game.GetAllLiveEntity<Targetable>(c => !c.IsDead)
            .Where(champ => Act.CanUseTo(new ActionTarget(Attacker, Position), new ActionTarget(champ))).ToList();

        if (UseTargets.Count > 0)
        {
            Game.AddEvent(new ActionEvent(Name, Game.Frame, 0, 0, "Attack", AttackAudio, UseTargets[0].Position));
            UseFrame = Game.Frame;
            LastUseFrame = Game.Frame;
        }
    }
}
