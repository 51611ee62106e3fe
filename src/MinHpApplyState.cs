/*
 * Waits until the holder's Hp falls to a given percentage of MaxHp, then runs the supplied
 * callback once and ends RemoveAfter frames later. An effect is shown from OnStart until the
 * callback fires. OnEnd closes the effect only if the callback never ran, so the end event is sent
 * once either way.
 */
using UnityEngine;

public class MinHpApplyState : State
{
    public delegate void ActFunc();

    public override bool IsCancelFromHit => false;

    ActFunc Act;
    bool IsApplyed;
    int HpRatio;
    string Effect;
    int RemoveAfter;
    int ApplyedFrame;
    Game Game;
    public override bool IsEnd => IsApplyed && Game.Frame >= this.ApplyedFrame + RemoveAfter;

    public string Identifier { get; private set; }

    public MinHpApplyState(Game game, string identifier, string effect, int hpRatio, int removeAfter, ActFunc act)
    {
        this.Game = game;
        this.Identifier = identifier;
        Effect = effect;
        this.Act = act;
        this.IsApplyed = false;
        this.HpRatio = hpRatio;
        this.RemoveAfter = removeAfter;
    }

    public override void OnStart(Targetable c)
    {
        c.Game.AddEvent(new EffectEvent(c.Name, Game.Frame, Effect, -1, Vector2Int.zero) { IsSeparate = false });
    }

    public override void Run(Targetable c)
    {
        if (this.IsApplyed)
        {
            return;
        }

        // Compares in whole numbers without dividing. With HpRatio 30 and MaxHp 1000, the callback
        // waits until Hp is 300 or less.
        if (c.Hp * 100 > c.MaxHp * this.HpRatio)
        {
            return;
        }

        this.Act();

        this.IsApplyed = true;
        this.ApplyedFrame = Game.Frame;

        Game.AddEvent(new EffectEndEvent(c.Name, c.Game.Frame, Effect));
    }

    public override void OnEnd(Targetable c)
    {
        if (!IsApplyed)
        {
            Game.AddEvent(new EffectEndEvent(c.Name, c.Game.Frame, Effect));
        }
    }
}
