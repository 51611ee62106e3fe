/*
 * Gives the holder two revivals. Whenever damage leaves Hp at zero or below, Hp is restored to
 * MaxHp and one charge is spent. The holder then gets a 16-frame NoTarget and SuperArmor buff plus
 * a 16-frame spawn block, and revive and effect events are sent. The state ends once both charges
 * are used.
 */
using System.Collections.Generic;
using UnityEngine;

public class JiangshiUltState : State
{
    public int Stack;
    string Effect;

    public override bool IsEnd => Stack == 0;
    public override bool IsPermanent => true;

    public JiangshiUltState(string effect)
    {
        this.Stack = 2;
        this.Effect = effect;
    }

    public override void OnDamaged(Targetable attacker, Targetable attacked, int value)
    {
        if (attacked.Hp <= 0)
        {
            attacked.Hp = attacked.MaxHp;
            this.Stack--;
            attacked.AddState(new AddStatState(attacked.Game, attacked, 16, false, new StatBuff { NoTarget = true, SuperArmor = true }, ""));
            attacked.AddState(new SpawnBlockActionState(attacked.Game, 16));
            attacked.Game.AddEvent(new JiangshiReviveEvent(attacked.Name, attacked.Game.Frame));
            attacked.Game.AddEvent(new EffectEvent(attacked.Name, attacked.Game.Frame, Effect, -1, attacked.Position));
        }
    }
}
