/*
 * Provides stat buffs that last a set time on an entity. AddStatState holds a StatBuff for a
 * duration, or permanently. On start it adds the buff's max HP bonus to current HP; on end it
 * clamps HP to max. It also reports max HP changes and the start and end of named buffs.
 * AddStatChannelState is a channel: the caster's copy carries an empty buff and each frame gives a
 * non-casting copy, with the real buff and the remaining time, to every valid target that lacks
 * one. Those copies end once the caster's copy of the same name is gone. AddStatPermanentState is
 * marked permanent but still ends after its duration.
 */
using UnityEngine;

public class AddStatState : State, IIconState
{
    protected Game Game;
    protected int StartFrame;
    protected int Duration;
    public StatBuff Buff;
    public string Name { get; protected set; } = null;
    readonly bool Permanent;
    public override bool IsPermanent => Permanent;
    string CustomIcon;
    public string Icon => CustomIcon;
    public Targetable Caster;

    public AddStatState(Game game, Targetable caster, int duration, bool permanent, StatBuff buff, string name, string icon = null)
    {
        Game = game;
        StartFrame = Game.Frame;
        Duration = duration;
        Buff = buff;
        Name = name;
        Permanent = permanent;
        CustomIcon = icon;
        Caster = caster;
    }

    public override bool IsEnd => !IsPermanent && Game.Frame >= StartFrame + Duration;

    public override void OnStart(Targetable c)
    {
        base.OnStart(c);

        // Current HP rises by the max HP bonus so the gain is usable at once; OnEnd pulls HP back
        // under the maximum.
        c.Hp += Buff.MaxHp;
        if (Buff.MaxHp > 0)
        {
            Game.AddEvent(new ChangeMaxHpEvent(c.Name, Game.Frame, c.MaxHp, c.Hp, c.Shield, c.Poison));
        }

        if (Name != null)
        {
            Game.AddEvent(new StartBuffEvent(c.Name, Game.Frame, Name));
        }
    }

    public override void OnEnd(Targetable c)
    {
        base.OnEnd(c);

        // Hp is cut down to MaxHp in case it now exceeds the maximum.
        if (c.Hp >= c.MaxHp) c.Hp = c.MaxHp;

        if (Buff.MaxHp > 0)
        {
            Game.AddEvent(new ChangeMaxHpEvent(c.Name, Game.Frame, c.MaxHp, c.Hp, c.Shield, c.Poison));
        }

        if (Name != null)
        {
            Game.AddEvent(new EndBuffEvent(c.Name, Game.Frame, Name));
        }
    }

    public override string ToString()
    {
        return $"IsEnd = {IsEnd}, StartFrame = {StartFrame}, Duration = {Duration}";
    }
}

public class AddStatChannelState : AddStatState
{
    bool IsCasting;
    ActionTargetType Type;
    StatBuff AddBuff;

    /// <summary>
    /// Ends on timeout, when the caster dies, or when the caster no longer has a channel state of
    /// this name, so receiving copies end once the caster's copy is gone.
    /// </summary>
    public override bool IsEnd => Game.Frame >= StartFrame + Duration || Caster.IsDead || Caster.FindState<AddStatChannelState>(s => s.Name == Name) == null;
    public override bool IsCancelFromHit => IsCasting;
    public override bool IsPermanent => true;

    public AddStatChannelState(Game game, int duration, StatBuff buff, string name, bool isCasting, Targetable caster, ActionTargetType targetType) 
        : base(game, caster, duration, false, isCasting? new StatBuff() : buff, name, null)
    {
        AddBuff = buff;
        IsCasting = isCasting;
        Type = targetType;
    }

    public override void Run(Targetable c)
    {
        if (!IsCasting) return;

        // Targets that already carry a channel state of this name are skipped, so each target
        // holds at most one copy per name.
        foreach (Targetable t in Game.GetAllEntity<Targetable>(e => Type.CanTarget(Caster, e) && e.FindState<AddStatChannelState>(s => s.Name == Name) == null))
        {
            t.Interact(Caster);
            // The copy lasts the time left on the channel: with a start of 100 and a duration of
            // 60, a copy made at frame 130 lasts 30 frames.
            t.AddState(new AddStatChannelState(Game, StartFrame + Duration - Game.Frame, AddBuff, Name, false, Caster, Type));
        } 

    }
}

public class AddStatPermanentState : AddStatState
{
    /// <summary>
    /// This check ignores IsPermanent, so the state ends after its duration even though IsPermanent
    /// is true.
    /// </summary>
    public override bool IsEnd => Game.Frame >= StartFrame + Duration;

    public AddStatPermanentState(Game game, Targetable caster, int duration, StatBuff buff, string name = null, string icon = null) : base(game, caster, duration, true, buff, name, icon)
    {
    }
}
