/*
 * Grows the holder's MaxHp each time it is attacked. Every hit adds AddValue to a running bonus
 * that becomes the buff, caps Hp at MaxHp, and sends max-HP, effect and stack events.
 */
using UnityEngine;

public class OgreState : AddStatState
{
    int AddValue;
    string Effect;
    StatBuff OgreBuff = new StatBuff();

    public OgreState(Game game, Targetable caster, int addValue, string effect) : base(game, caster, -1, true, new StatBuff(), null)
    {
        this.AddValue = addValue;
        Effect = effect;
    }

    public override void OnAttacked(Targetable attacker, Targetable attacked)
    {
        // The same StatBuff instance accumulates across hits, so three hits with AddValue 50 give
        // a bonus of 150.
        OgreBuff.MaxHp += this.AddValue;
        Buff = OgreBuff;

        if (attacked.Hp >= attacked.MaxHp)
        {
            attacked.Hp = attacked.MaxHp;
        }

        Game.AddEvent(new ChangeMaxHpEvent(attacked.Name, Game.Frame, attacked.MaxHp, attacked.Hp, attacked.Shield, attacked.Poison));
        Game.AddEvent(new EffectEvent(attacked.Name, Game.Frame, this.Effect, -1, Vector2Int.zero));
        Game.AddEvent(new StackEvent(attacked.Name, Game.Frame));
    }
}
