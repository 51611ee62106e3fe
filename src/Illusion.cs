/*
 * Implements an illusion that copies a target champion's actions, patch and info while fighting
 * for the caster's team. Its attack and magic combine the copied patch and info with the caster
 * champion's buffs. Its defence is zero and its max HP is fixed at spawn. Each Run it dies once
 * its duration runs out or the copied champion is dead. While alive it only offers Move and
 * BaseAttack actions, and part of the raw damage it receives can be forwarded to the copied
 * champion, credited to the caster.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// An illusion spawns with the copied champion's info, so its overlay shows that champion.
/// </summary>
[System.Serializable]
public class IllusionSpawnData : InfoSpawnData
{
    public IllusionSpawnData(string id, int name, string viewName, TeamType team, string infoName) : base(id, name,
        viewName,
        team, infoName, false)
    {
    }
}

public class Illusion : Actionable, IChampionable
{
    /// <summary>
    /// Built fresh from the illusion's own active AddStatState buffs on each read; Attack and Magic
    /// use the caster's Buffed instead.
    /// </summary>
    private StatBuff Buffed
    {
        get
        {
            StatBuff buffed = new StatBuff();
            foreach (AddStatState state in FindAllState<AddStatState>(s => !s.IsEnd))
                buffed.Add(state.Buff);
            return buffed;
        }
    }

    public override bool IsDead => DeadFlag;

    public sealed override string ID => "Illusion";

    public override string ViewName => Athlete.Name;

    public override bool CanTarget => !IsDead && !Buffed.NoTarget;
    public override bool CanAllyTarget => false;

    public override int Attack => Patch.Attack + Info!.Attack + AsChampion!.Buffed.Attack;
    public override int Magic => Patch.Magic + Info!.Magic + AsChampion!.Buffed.Magic;
    public override int Defence => 0;
    public override int MaxHp => MaxHpValue;
    public override int AttackSpeed => Mathf.Max(1, 100 + Buffed.AttackSpeed);
    public override int SkillSpeed => Mathf.Max(1, 100 + Buffed.SkillSpeed);
    public override int MoveSpeed => Buffed.MoveSpeed;
    public override int DefenceIgnore => Buffed.DefenceIgnore;
    public override int MoveSpeedMult => Buffed.MoveSpeedMult;
    public override int HealMult => Buffed.HealMult;
    public override int HealedMult => Buffed.HealedMult;
    public override int TankMult => Buffed.TankMult;
    public override int Vamp => Buffed.Vamp;
    public override bool SuperArmor => Buffed.SuperArmor;

    public override List<ActionPlayer> ValidActions
    {
        get
        {
            // An illusion built without attack permission, or one that cannot act, offers no
            // actions at all, not even Move.
            if (!CanAttack) return new List<ActionPlayer>();
            if (!CanAct) return new List<ActionPlayer>();

            List<ActionPlayer> result = new List<ActionPlayer>();

            foreach (ActionPlayer pair in Actions)
                if (pair.Name == "Move" || pair.Name == "BaseAttack")
                {
                    // Ult actions are dropped while LinkState is NotUltLink, and Move is dropped
                    // while CanMove is false.
                    if (pair.CanUse)
                        if (!pair.Action.IsUlt || LinkState != LinkType.NotUltLink)
                        {
                            if (!CanMove && pair.Name == "Move")
                            {
                            }
                            else
                                result.Add(pair);
                        }
                }

            return result;
        }
    }

    private bool DeadFlag = false;

    private int DeadFrame = -1;
    private readonly PatchData Patch;
    public Champion AsChampion { get; }
    public AthleteMatch Athlete;
    private int Duration;
    private int MaxHpValue;
    private int DamageShare;
    private Champion Target;
    private bool CanAttack;
    private ChampionInfo Info => Target.GetInfo();
    public override EntitySpawnData SpawnData => new IllusionSpawnData(ID, Name, ViewName, Team, Info.Name);
    
    public int LastAttackTime = -1000;
    
    public ChampionInfo GetInfo() => Info;

    public Illusion(Champion caster, bool canAttack, int duration, int maxHp, int damageShare, Vector2Int pos,
        Vector2Int offset, Champion target) : base(caster.Game, target.GetInfo().Actions, new List<ActionBase>(),
        caster.Team, target.GetPatch())
    {
        AsChampion = caster;
        MaxHpValue = maxHp;
        CanAttack = canAttack;
        // Must follow the MaxHpValue assignment, since MaxHp reads it.
        Hp = MaxHp;
        // Target must be set before the spawn event below, because Info is read through it.
        Target = target;

        Duration = duration;
        Radius = Game.Config.Setting.Radius;
        Position = pos;
        Patch = Target.GetPatch();
        DamageShare = damageShare;
        Athlete = AsChampion.Athlete;

        // Spawns with the copied champion's info name, not the caster's.
        Game.AddEvent(new TargetableSpawnEvent(Name, Game.Frame, Position, Info.Name, MaxHp, false, LinkType.None));

        // Starts moving from pos toward pos + offset right after spawning.
        AddState(new MoveState(Game, pos + offset, 3, 2, MoveType.Move, true, false));
    }

    public override void Run()
    {
        if (Game.LogEvent)
        {
            AddBuffStateEvent();
        }

        if (IsDead)
        {
            if (Game.Frame > DeadFrame + 20)
                Game.RemoveEntity(this);

            return;
        }
        
        // With StartFrame 100 and Duration 300, the illusion dies on frame 400, or earlier if the
        // copied champion dies.
        if (Game.Frame >= StartFrame + Duration || Target.IsDead)
        {
            Death(null);
            return;
        }

        Agent.Run();
    }

    public override void RunState()
    {
        if (IsDead) return;
        base.RunState();
    }

    public override void OnDeath(Actionable killer)
    {
        Game.AddEvent(new DeathEvent(Name, Game.Frame));
        DeadFlag = true;
        DeadFrame = Game.Frame;
    }

    public override int ApplyDamage(Actionable user, int value, bool ignoreDefence)
    {
        int damage = base.ApplyDamage(user, value, ignoreDefence);
        AddStat(user, damage);
        // Forwards DamageShare percent of the raw incoming value, not of the damage taken, to the
        // copied champion with the caster as the source. For example, 200 at 30 gives 60, and
        // integer division turns 5 at 30 into 1.
        if (DamageShare > 0 && !Target.IsDead)
        {
            Target.ApplyDamage(AsChampion, (value * DamageShare) / 100, ignoreDefence);
            // Flashes the copied champion and emits a LineEffect event on the illusion with the
            // copied champion as its Caster.
            Game.AddEvent(new FlashEvent(Target.Name, Game.Frame, new Color(1f, 1f, 1f), 0.12f, true, 1f, 0));
            Game.AddEvent(new EffectEvent(Name, Game.Frame, "LineEffect", 0, Target.Name, Vector2Int.zero,
                Vector2Int.zero));
        }

        return damage;
    }

    public override int VampHP(int damage, int effectVamp)
    {
        int vamp = base.VampHP(damage, effectVamp);
        // Healing from vamp is counted for the caster champion.
        AsChampion.Stat.Stat.Healing += vamp;
        return vamp;
    }
    
    private void AddStat(Targetable user, int damage)
    {
        AsChampion.Stat.Stat.Tanking += damage;

        if (user is IChampionable championable)
            championable.AsChampion.Stat.Stat.Dealing += damage;
    }
}
