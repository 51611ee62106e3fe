using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One unit's use of an action: its cooldown, speed and the ult wait set by the team strategy.
/// </summary>
public class ActionPlayer
{
    private readonly Action Data;
    public Game Game;
    public Actionable Caster;
    public PatchData Patch;
    public int LastUse = -99999;
    public int UseCount;
    /// <summary>
    /// An ult is held back until this frame (see SetUltWait).
    /// </summary>
    public int UltWait;

    public virtual Action Action => Data;
    public virtual string Name => Action?.Name;
    public int EndFrame => Action.EndFrame;
    public List<ActionEffect> Effects => Action.Effects;

    /// <summary>
    /// Cooldown frames: the patch's attack speed is added to BaseAttack, its skill cool to Skill.
    /// </summary>
    public int Delay
    {
        get
        {
            int delay = Action.Delay;
            if (Name == "BaseAttack") delay += Patch.AttackSpeed;
            else if (Name == "Skill") delay += Patch.SkillCool;
            return Mathf.Max(0, delay);
        }
    }

    /// <summary>
    /// Speed percent: attack speed for BaseAttack, none for Move, skill speed for the rest.
    /// </summary>
    public int Speed
    {
        get
        {
            if (Name == "BaseAttack") return Mathf.Max(1, Caster.AttackSpeed);
            if (Name == "Move") return 100;
            return Mathf.Max(1, Caster.SkillSpeed);
        }
    }

    public bool CanUse => Action != null
        && Game.Frame >= LastUse + Formula.ApplySpeed(EndFrame, Speed) + Formula.ApplySpeed(Delay, Speed)
        && (!Action.IsUlt || Game.Frame >= UltWait);

    public ActionPlayer(Action action, Game game, Actionable caster, PatchData patch)
    {
        Data = action;
        Game = game;
        Caster = caster;
        Patch = patch;
    }

    public T Get<T>() where T : ActionEffect
    {
        foreach (ActionEffect effect in Effects)
        {
            if (effect is T t) return t;
        }
        return null;
    }

    public virtual void Apply(Targetable user, ActionTarget target)
    {
        Game.AddEvent(new ActionEvent(user.Name, Game.Frame,
            Formula.ApplySpeed(EndFrame, Speed),
            Formula.ApplySpeed(Delay, Speed),
            Name,
            Action.Audio,
            target.Position));
        if (Action.Conditions != null)
        {
            foreach (UseCondition condition in Action.Conditions) condition.Apply(user, target);
        }
        user.AddState(new ActionState(Game, this, user, target, Speed));
        LastUse = Game.Frame;
        UseCount++;
    }

    /// <summary>
    /// The action's state ended (or was cut short); an ult's end counts as the team's last ult.
    /// </summary>
    public void OnEnd()
    {
        if (Action == null || !Action.IsUlt) return;
        if (Caster.Team == TeamType.Blue) Game.BlueLastUlt = Game.Frame;
        else Game.RedLastUlt = Game.Frame;
    }

    /// <summary>
    /// Holds an ult back by the team's timing: Early at once, Late until half the game, otherwise
    /// five seconds. Unless the team ults together, each unit adds up to two seconds of its own.
    /// </summary>
    public void SetUltWait()
    {
        if (Action == null || !Action.IsUlt) return;
        Strategy strategy = Game.GetStrategy(Caster);
        int fps = Game.Config.Setting.FramePerSecond;
        int wait;
        if (strategy.Timing == StrategyUltTiming.Early) wait = 0;
        else if (strategy.Timing == StrategyUltTiming.Late) wait = Game.GameLength / 2;
        else wait = fps * 5;
        if (strategy.Combo != StrategyUltCombo.Same) wait += Game.Random.Range(0, fps * 2);
        UltWait = Game.Frame + wait;
    }
}
