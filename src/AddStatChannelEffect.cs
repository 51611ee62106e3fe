/*
 * Builds one stat buff from the fixed Buff plus Coef, which is added together with the user. It
 * attaches the buff to the user as an AddStatChannelState lasting Duration and passes this
 * effect's TargetType along. For AI scoring the effect is worth a flat 2.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AddStatChannel", menuName = "AddStatConfig/AddStatChannelEffect")]
public class AddStatChannelEffect : ActionEffect
{
    public int Duration;
    public StatBuff Buff;
    public StatBuffCoef Coef;
    public string Name;

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        Game game = user.Target.Game;

        StatBuff statBuff = new StatBuff();
        statBuff.Add(Buff);
        statBuff.Add(user.Target, Coef);
        user.Target.AddState(new AddStatChannelState(game, Duration, statBuff, Name, true, user.Target, this.TargetType));
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
