/*
 * Counts how many separate times an entity starts an action with one player name. Each frame Run
 * finds the entity's current ActionState and, when the name matches and the state is a new
 * instance, adds a stack and reports it. The state never ends, and it can reset its count on
 * death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionStackState : State
{
    string Action;
    public int Stack;
    ActionState Last;
    bool ResetOnDead;

    public ActionStackState(string action, bool resetOnDead)
    {
        Action = action;
        ResetOnDead = resetOnDead;
    }

    public override bool IsEnd => false;
    public override bool IsPermanent => true;

    public void AddStack(Targetable c, int added)
    {
        c.Game.AddEvent(new StackEvent(c.Name, c.Game.Frame));
        Stack += added;
    }

    public override void Run(Targetable c)
    {
        ActionState action = c.FindState<ActionState>();
        // Comparing against Last by reference keeps one action instance from adding a stack on
        // every frame it runs.
        if(action?.PlayerName != Action || Last == action) return;

        AddStack(c, 1);
        Last = action;
    }

    public override void OnDeath(Actionable killer, Targetable dead)
    {
        base.OnDeath(killer, dead);

        if (ResetOnDead)
        {
            Stack = 0;
            dead.Game.AddEvent(new StackResetEvent(dead.Name, dead.Game.Frame));
        }
    }
}
