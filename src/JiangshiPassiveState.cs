/*
 * Keeps a rolling sum of the damage taken in the last Duration frames. OnDamaged logs each hit
 * with its frame, and Run retires expired hits every frame. The state is permanent and never ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class JiangshiPassiveState : State
{
    public int RecentDamage;
    public int Duration;

    List<(int, int)> Stack = new List<(int, int)>();

    public override bool IsEnd => false;
    public override bool IsPermanent => true;

    public JiangshiPassiveState(int duration)
    {
        this.Duration = duration;
    }

    public override void Run(Targetable c)
    {
        base.Run(c);

        int now = c.Game.Frame;
        foreach (var (frame, damage) in Stack)
        {
            // With Duration 60, a 30-damage hit logged at frame 100 is subtracted at frame 161,
            // because 61 exceeds 60.
            if (now - frame > Duration) this.RecentDamage -= damage;
        }
        Stack.RemoveAll(x => now - x.Item1 > Duration);
    }

    public override void OnDamaged(Targetable attacker, Targetable attacked, int value)
    {
        Stack.Add((attacked.Game.Frame, value));
        this.RecentDamage += value;
    }
}
