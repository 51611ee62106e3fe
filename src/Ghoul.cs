/*
 * Implements a summoned fighter on its caster's team whose combat stats are fixed base values plus
 * the sum of its active AddStatState buffs. Each Run logs buff state when event logging is on and
 * hands control to its Agent while alive. It removes itself some frames after death. Damage it
 * takes and healing it gains through vamp are credited to the caster champion's match statistics.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Ghoul : Actionable, IChampionable
{
    /// <summary>
    /// Rebuilt from scratch on every read, so each stat property reflects the states active at that
    /// moment.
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

    public sealed override string ID => "Ghoul";
    
    private readonly int BaseAttack;
    private readonly int BaseDefence;
    private readonly int BaseHp;

    public override bool CanTarget => !IsDead && !Buffed.NoTarget;
    public override bool CanDispel => !IsDead && !Buffed.NoDispel;

    public override int Attack => BaseAttack + Buffed.Attack;
    public override int Defence => BaseDefence + Buffed.Defence;
    public override int MaxHp => BaseHp + Buffed.MaxHp;
    public override int AttackSpeed => Mathf.Max(1, 100 + Buffed.AttackSpeed);
    public override int SkillSpeed => 100;
    /// <summary>
    /// No base value is added, so speed comes only from buffs, scaled by the multiplier with
    /// integer division and floored at 1. For example, 40 with +50 gives 60, and 33 with -10 gives
    /// 29.
    /// </summary>
    public override int MoveSpeed => Mathf.Max(1, Buffed.MoveSpeed * (100 + Buffed.MoveSpeedMult) / 100);
    public override int MoveSpeedMult => Buffed.MoveSpeedMult;
    public override int Vamp => Buffed.Vamp;
    public override bool SuperArmor => Buffed.SuperArmor;

    private bool DeadFlag = false;

    private int DeadFrame = -1;

    public Champion AsChampion { get; }

    public Ghoul(Champion caster, Vector2Int pos, int hp, int atk, int def, List<ActionBase> actions) : base(
        caster.Game,
        actions, new List<ActionBase>(), caster.Team, new PatchData(""))
    {
        BaseHp = hp;
        BaseAttack = atk;
        BaseDefence = def;
        AsChampion = caster;
        // Runs after the base values are set, because MaxHp reads BaseHp.
        Hp = MaxHp;
        Radius = Game.Config.Setting.Radius;
        Position = pos;
        
        Game.AddEvent(new TargetableSpawnEvent(Name, Game.Frame, Position, null, MaxHp, false, LinkType.None));
    }

    public override void Run()
    {
        if (Game.LogEvent)
        {
            AddBuffStateEvent();
        }


        if (IsDead)
        {
            // Removal happens on the first frame more than 20 past DeadFrame; for example, dying
            // at frame 100 removes it at frame 121.
            if (Game.Frame > DeadFrame + 20)
                Game.RemoveEntity(this);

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

    public override string ViewName => "entity.ghoul";
    
    public override int ApplyDamage(Actionable user, int value, bool ignoreDefence)
    {
        int damage = base.ApplyDamage(user, value, ignoreDefence);
        // Credits the damage actually taken to the caster's Tanking and, when the attacker is
        // IChampionable, to that attacker's champion's Dealing.
        AddStat(user, damage, value);

        return damage;
    }

    public override int VampHP(int damage, int effectVamp)
    {
        int vamp = base.VampHP(damage, effectVamp);
        // Healing from vamp is counted for the caster champion, not for the ghoul.
        AsChampion.Stat.Stat.Healing += vamp;
        return vamp;
    }

    private void AddStat(Targetable user, int damage, int attack)
    {
        AsChampion.Stat.Stat.Tanking += damage;
        if (user is IChampionable championable)
            championable.AsChampion.Stat.Stat.Dealing += damage;
    }
}
