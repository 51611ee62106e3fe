/*
 * Base for entities that can be targeted: it holds team, HP and combat stats, a list of States,
 * and the records used for assists. AddState starts a state and runs it at once, and each frame
 * Game calls Run to count live frames, then RunState to finish, end and run states. Ally, enemy
 * and target lists come from Game's live entities and are reshaped by taunt and reverse-target
 * states. ApplyDamage goes through Formula.Damage, drains shields, notifies states and calls Death
 * at zero HP. Death then credits every reachable interacting enemy champion found by
 * GetAllInteracted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class Targetable : Entity
{
    public TeamType Team;

    /// <summary>
    /// Counts Run calls since creation and is read back through LiveTime.
    /// </summary>
    private int LiveFrame = 0;

    public virtual int SkillSpeed { get; set; } = 100;

    /// <summary>
    /// Running totals: ApplyDamage adds the damage the attacker landed to its Dealing and the raw
    /// incoming value to the target's Tanking.
    /// </summary>
    public int Dealing;
    public int Healing;
    public int Tanking;

    public int LastActionAttackedFrame;
    public virtual int Hp { get; set; }

    public delegate bool StateFilter(State state);
    public delegate bool StateFilter<T>(T state) where T : State;

    public virtual bool CanTarget => true;
    public virtual bool CanAllyTarget => true;
    public virtual bool CanDispel => true;
    public virtual bool IsDead => !IsLive;

    public virtual int LiveTime => LiveFrame;

	public override EntitySpawnData SpawnData => new TargetableSpawnData(ID, Name, ViewName, Team);

    /// <summary>
    /// Sum over every ShieldState; ApplyDamage drains them in list order.
    /// </summary>
    public virtual int Shield
    {
        get
        {
            int a = 0;
            foreach (State state in States)
	        {
                if (state is ShieldState shield) a += shield.Shield;
	        }

            return a;
        }
    }

    public virtual int Poison
    {
        get
        {
            int a = 0;
            foreach (State state in States)
            {
                if (state is PoisonState poison) a += poison.Poison;
            }
            return a;
        }
    }
    
    /// <summary>
    /// A ReverseTargetState swaps the team test. Self and targets with CanAllyTarget false are
    /// never allies.
    /// </summary>
    public List<Targetable> Allies
    {
        get
        {
            List<Targetable> allies = new List<Targetable>();
            bool reverseTarget = HasState<ReverseTargetState>();

            foreach (Targetable target in Targets)
            {
                bool isAlly = target.Team == Team;
                if (reverseTarget) isAlly = !isAlly;

                if (isAlly && target != this && target.CanAllyTarget)
                    allies.Add(target);
            }

            return allies;
        }
    }
    
    public List<Targetable> Enemies
    {
        get
        {
            List<Targetable> enemies = new List<Targetable>();
            bool reverseTarget = HasState<ReverseTargetState>();

            foreach (Targetable target in Targets)
            {
                bool isEnemy = target.Team != Team;
                if (reverseTarget) isEnemy = !isEnemy;

                if (isEnemy)
                    enemies.Add(target);
            }

            return enemies;
        }
    }

    /// <summary>
    /// Under a taunt, only own-team targets plus the taunter are returned, so Enemies then holds at
    /// most the taunter. A taunter that can't be targeted is left out.
    /// </summary>
    public List<Targetable> Targets
    {
        get
        {
            TauntState taunt = FindState<TauntState>();
            if (taunt == null)
                return Game.GetAllLiveEntity<Targetable>(c => c.CanTarget);
            else
            {
                List<Targetable> all = Game.GetAllLiveEntity<Targetable>(c => c.CanTarget && c.Team == Team);
                if (!taunt.Target.CanTarget) return all;
                all.Add(taunt.Target);
                return all;
            }
        }
    }

    public virtual int Attack { get; set; }
    public virtual int Magic { get; set; }
    public virtual int Defence { get; set; }
    public virtual int MaxHp { get; set; }
    public virtual int AttackSpeed
    {
        get; set;
    }
    public virtual int MoveSpeed
    {
        get; set;
    }
    public virtual int MoveSpeedMult
    {
        get; set;
    }
    public virtual int Vamp
    {
        get; set;
    }
    public virtual int HealMult
    {
        get; set;
    }
    public virtual int HealedMult
    {
        get; set;
    }
    public virtual int TankMult
    {
        get; set;
    }
    public virtual int DefenceIgnore
    {
        get; set;
    }
    public virtual bool SuperArmor
    {
        get; set;
    }
    public int AttackRank => Dealing;
    /// <summary>
    /// Hp is clamped to 100..300, giving a multiplier from 3.0 down to 1.0. For example, Dealing
    /// 100, Healing 50 and Hp 100 give 200 * 3.0 = 600.
    /// </summary>
    public int HpRank => (int)((Dealing + Healing * 2) * ((400 - Mathf.Clamp(Hp, 100, 300)) * 0.01f)); // 체력 낮을수록 더 높게 평가


    public List<InteractInfo> Interacted = new List<InteractInfo>();

    /// <summary>
    /// Kept in insertion order, so the FindState overloads return the earliest matching state.
    /// </summary>
    protected List<State> States = new List<State>();
    protected bool IsLive = true;

    /// <summary>
    /// Reused buffers for RunState, cleared at the start of each use.
    /// </summary>
    private readonly List<State> EndStates = new List<State>();
    private readonly List<State> NowRun = new List<State>();

    public Targetable(Game game, TeamType team) : base(game)
    {
        Team = team;
    }

    /// <summary>
    /// Matches are collected first and ended before removal, so the loop never edits the list it
    /// walks.
    /// </summary>
    public void RemoveState(StateFilter filter)
    {
        List<State> willRemove = new List<State>();
        foreach (State state in States)
        {
            if (filter(state)) willRemove.Add(state);
        }
        foreach (State state in willRemove)
        {
            state.OnEnd(this);
        }
        States.RemoveAll(s => willRemove.Contains(s));
    }
    /// <summary>
    /// OnEnd runs for each match before any is removed.
    /// </summary>
    public void RemoveState<T>() where T : State
    {
        foreach(State state in States)
        {
            if (state is T) state.OnEnd(this);
        }
        States.RemoveAll(s => s is T);
    }
    public List<T> FindAllState<T>(StateFilter<T> filter = null) where T : State
    {
        List < T > result = new List<T>();
        foreach (State state in States)
        {
            if (state is T typed)
            {
                if (filter == null || filter(typed))
                    result.Add(typed);
            }
        }
        return result;
    }
    public List<T> FindAllStateWithInterface<T>()
    {
        List<T> result = new List<T>();
        foreach (State state in States)
        {
            if (state is T typed)
            {
                result.Add(typed);
            }
        }
        return result;
    }
    public State FindState(StateFilter<State> filter = null)
    {
        foreach (State state in States)
        {
            if (filter == null || filter(state))
                return state;
        }
        return null;
    }
    public bool HasState<T>(StateFilter<T> filter = null) where T : State
    {
        return FindState<T>(filter) != null;
    }
    public T FindState<T>(StateFilter<T> filter = null) where T : State
    {
        foreach (State state in States)
        {
            if (state is T typed)
            {
                if (filter == null || filter(typed))
                    return typed;
            }
        }
        return null;
    }

    /// <summary>
    /// The new state starts and runs once immediately, so it acts in the frame it was added.
    /// </summary>
    public virtual void AddState(State s)
    {
        States.Add(s);
        s.OnStart(this);
        s.Run(this);
    }

    public override void Run()
    {
        LiveFrame++;
    }

    public virtual void RunState()
    {
        // Ended states get one last Run when RunOnEndFrame is set, then OnEnd, then are removed.
        // Among the rest, a dead owner runs only RunOnDead states.
        EndStates.Clear();
        foreach (State state in States)
        {
            if (state.IsEnd) EndStates.Add(state);
        }

        foreach (State state in EndStates)
        {
            if (state.RunOnEndFrame) state.Run(this);
            state.OnEnd(this);
        }
        
        States.RemoveAll(s => s.IsEnd);

        // NowRun is a copy, so a state's Run can add or remove states without breaking this loop.
        NowRun.Clear();
        if (IsDead) NowRun.AddRange(States.Where(s => s.RunOnDead));
        else
        {
            foreach (State s in States)
                NowRun.Add(s);
        }

        foreach (State state in NowRun)
        {
            state.Run(this);
        }
    }

    /// <summary>
    /// The attacker's OnAttack hooks all fire before the target's OnAttacked hooks.
    /// </summary>
    public virtual void CallStateAttack(Targetable target)
    {
        foreach (State s in States)
        {
            s.OnAttack(this, target);
        }
        foreach (State s in target.States)
        {
            s.OnAttacked(this, target);
        }
    }

    /// <summary>
    /// Only others that are IChampionable are recorded, as their champion with the current frame.
    /// </summary>
    public void Interact(Targetable other)
    {
        if (other is IChampionable championable)
        {
            Interacted.Add(new InteractInfo
            {
                Frame = Game.Frame,
                Target = championable.AsChampion
            });
        }
    }

    /// <summary>
    /// Breadth-first walk over enemy champions. It starts from this entity's interactions within
    /// the last frame frames and follows each found champion's own recent interactions, never
    /// adding champions on this entity's team. With a window of 100 at Frame 500, only records from
    /// frame 400 on count.
    /// </summary>
    protected List<Champion> GetAllInteracted(int frame)
    {
        HashSet<Champion> interacted = new HashSet<Champion>();
        Queue<Champion> pushed = new Queue<Champion>();

        foreach (InteractInfo info in Interacted)
        {
            if (info.Frame >= Game.Frame - frame)
            {
                if (!interacted.Contains(info.Target))
                {
                    if (info.Target.Team != Team)
                    {
                        interacted.Add(info.Target);
                        pushed.Enqueue(info.Target);
                    }
                }
            }
        }

        while (pushed.Count > 0)
        {
            Champion current = pushed.Dequeue();
            foreach(InteractInfo info in current.Interacted)
            {
                if (info.Frame >= Game.Frame - frame)
                {
                    if (!interacted.Contains(info.Target))
                    {
                        if (info.Target.Team != Team)
                        {
                            interacted.Add(info.Target);
                            pushed.Enqueue(info.Target);
                        }
                    }
                }
            }
        }

        return interacted.ToList();
    }

    /// <summary>
    /// OnDeath runs before the state hooks, so the entity is already out of Live when they fire.
    /// </summary>
    public virtual void Death(Actionable killer)
    {
        OnDeath(killer);
        // Copied: a handler may take states off (the shadowmancer's ult clears the whole team's).
        foreach (State state in new List<State>(States))
        {
            state.OnDeath(killer, this);
        }

        List<Champion> interacted = GetAllInteracted(Game.Config.Setting.AssistFrame);
        HashSet<Actionable> assisted = new HashSet<Actionable>();

        // Each champion is mapped to its link end, and each end's states get OnKillInteract once,
        // even if several linked champions lead to it.
        foreach(Champion champion in interacted)
        {
            Actionable actionable = champion.GetLinkEnd(champion);
            if(!assisted.Contains(actionable))
            {
                assisted.Add(actionable);
                foreach(State state in new List<State>(actionable.States))
                {
                    state.OnKillInteract(this, killer);
                }
            }
        }
    }

    public virtual void OnDeath(Actionable killer)
    {
        Game.RemoveEntity(this);
        IsLive = false;
    }
    
    public virtual int ApplyDamage(Actionable user, int value, bool ignoreDefence)
    {
        if (IsDead) return 0;

        int damage = value;

        // A null user makes Defence minus null null, so defence falls to 0; with a user it is
        // Defence minus the user's DefenceIgnore. TankMult adds to 100 percent, so 20 scales
        // damage by 1.2.
        int defence = ignoreDefence ? 0 : (Defence - user?.DefenceIgnore) ?? 0;
        damage = Formula.Damage(damage, defence, 100 + TankMult);

        List<ShieldState> shields = FindAllState<ShieldState>();
        // At least 1 and at most Hp + Shield is taken, except that a zero value takes nothing. A
        // DeathlessState keeps it one short of lethal.
        int shieldEat = Mathf.Clamp(damage, 1, Hp + Shield);
        if (value == 0) shieldEat = 0;
        if (this.FindState<DeathlessState>() != null && shieldEat >= Hp + Shield) shieldEat = Hp + Shield - 1;
        // Dealing gets the amount taken, Tanking the value before defence.
        if (user != null) user.Dealing += shieldEat;
        Tanking += value;
        // Only the part beyond total shield hits Hp: 50 taken with Shield 30 and Hp 100 leaves Hp
        // 80, and the shields captured above are drained by 30 in order.
        Hp -= shieldEat - Mathf.Min(shieldEat, Shield);
        Game.AddEvent(new HpEvent(Name, Game.Frame, -shieldEat, ignoreDefence));

        int d = shieldEat;
        foreach (ShieldState shield in shields)
        {
            int amount = Mathf.Min(shield.Shield, d);
            shield.Shield -= amount;
            d -= amount;
        }

        // States see the raw value and are iterated over a copy.
        foreach(State state in new List<State>( States))
        {
            state.OnDamaged(user, this, value);
        }

        // Death happens after the states' OnDamaged hooks; the amount taken is returned either
        // way.
        if (Hp <= 0)
        {
            Death(user);
            return shieldEat;
        }

        return shieldEat;
    }
    
    /// <summary>
    /// Heals damage times (Vamp + effectVamp) percent, capped at missing HP; for example, 200
    /// damage with 10 + 5 heals 30.
    /// </summary>
    public virtual int VampHP(int damage, int effectVamp)
    { 
        int heal = Mathf.Clamp(damage * (Vamp + effectVamp) / 100, 0, MaxHp - Hp);
        if (heal < 0) Debug.LogWarning($"heal < 0, MaxHp: {MaxHp}, Hp: {Hp}, effectVamp: {effectVamp}, name: {ID}");
        Hp += heal;
        Game.AddEvent(new HpEvent(Name, Game.Frame, heal, false));
        return heal;
    }
}
