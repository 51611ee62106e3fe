/*
 * An action asset that cycles through a list of actions. Its player reports the action at
 * ActionIndex as its current Action. Each Apply plays that action through a fresh ActionPlayer
 * inside an ActionState, then moves the index on so the next use takes the next entry, wrapping
 * back to the first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ActionSwitch", menuName = "Config/ActionSwitch")]
public class ActionSwitch : ActionBase
{
    public List<Action> Actions;

    public override ActionPlayer GetActionPlayer(Game game, Actionable caster, PatchData patch)
    {
        return new ActionSwitchPlayer(this, game, caster, patch);
    }
}

public class ActionSwitchPlayer : ActionPlayer
{
    ActionSwitch SwitchAction;
    int ActionIndex;

    public override Action Action
    {
        get
        {
            // With no list set, the current action is null; otherwise it is the entry at
            // ActionIndex.
            if (SwitchAction.Actions == null)
            {
                return null;
            }
            return SwitchAction.Actions[ActionIndex];
        }
    }

    public override string Name
    {
        get
        {
            return SwitchAction.Name;
        }
    }

    public ActionSwitchPlayer(ActionSwitch action, Game game, Actionable caster, PatchData patch) 
        : base(null, game, caster, patch)
    {
        SwitchAction = action;
    }

    public override void Apply(Targetable user, ActionTarget target)
    {
        // The event is built from the current action, timed with Speed, before the index moves on
        // below.
        Game.AddEvent(new ActionEvent(user.Name, Game.Frame,
         Formula.ApplySpeed(Action.EndFrame, Speed),
          Formula.ApplySpeed(Action.Delay, Speed),
           Action.Name,
           Action.Audio,
           target.Target.Position));
        user.AddState(new ActionState(Game, new ActionPlayer(Action, Game, Caster, Patch), user, target, Speed));
        // With three actions, successive uses play entries 0, 1, 2 and then 0 again.
        ActionIndex = (ActionIndex + 1) % SwitchAction.Actions.Count;
        LastUse = Game.Frame;
        UseCount++;
    }
}
