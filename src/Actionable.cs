using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A unit with actions and an AI that each frame picks what to do.
/// </summary>
public abstract class Actionable : Targetable
{
    public List<ActionPlayer> Actions = new List<ActionPlayer>();
    public List<ActionPlayer> PassiveActions = new List<ActionPlayer>();
    public LinkType LinkState = LinkType.None;
    public Agent Agent;

    public bool CanAct => !IsDead && FindState<State>(s => s.BlockAct) == null;
    public bool CanMove => !IsDead && FindState<State>(s => s.BlockMove) == null;

    public Actionable(Game game, List<ActionBase> actions, List<ActionBase> passiveActions, TeamType team, PatchData patch) : base(game, team)
    {
        foreach (ActionBase action in actions)
        {
            Actions.Add(action.GetActionPlayer(game, this, patch));
        }
        foreach (ActionBase action in passiveActions)
        {
            PassiveActions.Add(action.GetActionPlayer(game, this, patch));
        }
        foreach (ActionPlayer player in Actions)
        {
            player.SetUltWait();
        }
        Agent = new Agent(this);
    }

    /// <summary>
    /// Ready actions this unit may start now. While it cannot act, only actions whose
    /// ActionCondition allows it (checked on the target) are offered; Move also needs CanMove, and a
    /// copy without ult link never ults.
    /// </summary>
    public virtual List<ActionPlayer> ValidActions
    {
        get
        {
            List<ActionPlayer> result = new List<ActionPlayer>();
            if (IsDead) return result;
            bool canAct = CanAct;
            foreach (ActionPlayer action in Actions)
            {
                if (!action.CanUse) continue;
                if (action.Action.IsUlt && LinkState == LinkType.NotUltLink) continue;
                if (action.Name == "Move" && !CanMove) continue;
                if (!canAct && (action.Action.Conditions == null || !action.Action.Conditions.Exists(c => c is ActionCondition))) continue;
                result.Add(action);
            }
            return result;
        }
    }

    /// <summary>
    /// The frame's buff snapshot for the view: the icons of the timed states, and the buffs of plain
    /// AddStatState and ShieldState only, not of their other subclasses.
    /// </summary>
    protected void AddBuffStateEvent()
    {
        List<string> timeEffects = FindAllState<TimeState>()
            .Select(s => s.Icon)
            .Where(icon => icon != null && icon != "")
            .ToList();
        StatBuff buff = new StatBuff();
        foreach (AddStatState state in FindAllState<AddStatState>(s => !s.IsEnd && (s.GetType() == typeof(AddStatState) || s.GetType() == typeof(ShieldState))))
            buff.Add(state.Buff);
        Game.AddEvent(new BuffStateEvent(Name, Game.Frame, CanAct, buff, timeEffects));
    }
}
