/*
 * Damage over time drawn from a Poison pool. Every Period frames after StartFrame, it deals up to
 * Damage, capped by the remaining pool and by HP, and it ends when the pool reaches 0. Each tick
 * notifies every state through OnDamaged, credits the caster's stats on champions, and kills the
 * target at 0 HP.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoisonState : State {
    private readonly int Period;
    public int Poison;
    private readonly int Damage;
    private readonly int StartFrame;
    private readonly Actionable Caster;

    public override bool IsEnd => Poison == 0;

    public PoisonState(Actionable caster, int poison, int period, int damage, int startFrame) {
        Caster = caster;
        Poison = poison;
        Period = period;
        Damage = damage;
        StartFrame = startFrame;
    }

    public override void OnStart(Targetable c) {
        c.Game.AddEvent(new AddPoisonEvent(c.Name, c.Game.Frame, Poison));
    }

    public override void Run(Targetable c) {
        if (c.Game.Frame == StartFrame) return;
        if ((c.Game.Frame - StartFrame) % Period != 0) return;

        // Example: Damage 10, Poison 25 and Hp 100 give ticks of 10, 10 and 5, and then the state
        // ends.
        int damage = Mathf.Min(Damage, Poison, c.Hp);
        // At 1 HP with Deathless, damage becomes 0, so the tick is skipped and the pool does not
        // drain.
        if (c.FindState<DeathlessState>() != null) damage = Mathf.Min(damage, c.Hp - 1);
        if (damage == 0) return;
        c.Game.AddEvent(new PoisonDamageEvent(c.Name, c.Game.Frame, damage));
        c.Hp -= damage;
        Poison -= damage;

        // Iterating over a copy lets OnDamaged handlers add or remove states during the loop.
        foreach (var state in new List<State>(c.FindAllState<State>())) {
            state.OnDamaged(Caster, c, damage);
        }
        if (Poison < 0) Debug.LogWarning($"negative poison, {Poison}");
        if (c is IChampionable ic) ic.AsChampion.AddStat(Caster, damage);
        if (c.Hp <= 0) c.Death(Caster);
    }
}
