/*
 * Three related effects. JiangshiPassiveEffect gives the target a JiangshiPassiveState for
 * Duration. JiangshiSkillEffect reads RecentDamage from the user's passive state to size both a
 * self heal and a stun on the target, so it depends on that state already being on the user.
 * JiangshiUltEffect posts a JiangshiUltEvent and adds a JiangshiUltState carrying the effect name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "JiangshiPassive", menuName = "EffectConfig/JiangshiPassiveEffect")]
public class JiangshiPassiveEffect : ActionEffect
{
    public int Duration;
    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        Target.Target.AddState(new JiangshiPassiveState(Duration));
    }
}

[CreateAssetMenu(fileName = "JiangshiSkill", menuName = "EffectConfig/JiangshiSkillEffect")]
public class JiangshiSkillEffect : HealEffect
{
    public float HealRatio;
    public float StunRatio;
    public int MinHeal;
    public int MaxHeal;
    public int MinStun;
    public int MaxStun;
    public string Effect;
    public Vector2Int EffectOffset;

    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        var state = user.Target.FindState<JiangshiPassiveState>();
        // The heal is RecentDamage * HealRatio rounded and held within MinHeal..MaxHeal. For
        // example, RecentDamage 200 with HealRatio 0.3 gives 60, and a MaxHeal of 50 cuts it to
        // 50.
        var heal = Mathf.Clamp(Mathf.RoundToInt(state.RecentDamage * HealRatio), MinHeal, MaxHeal);
        // The self heal goes through HealEffect.Use, so heal multipliers, clamping, events and
        // OnHit effects all apply.
        Use(user, user.Target, heal);
        // The stun length is derived in the same way, bounded by MinStun..MaxStun.
        var stun = Mathf.Clamp(Mathf.RoundToInt(state.RecentDamage * StunRatio), MinStun, MaxStun);
        var game = user.Target.Game;
        // The self heal has already happened; a dead or SuperArmor target skips only the stun and
        // its events.
        if (Target.Target.IsDead || Target.Target.SuperArmor) return;
        Target.Target.Interact(user.Target);
        Target.Target.AddState(new HitState(game, stun, Effect));
        game.AddEvent(new HitEvent(Target.Target.Name, game.Frame, stun, user.Position));
        if (Effect != "")
            game.AddEvent(new EffectEvent(Target.Target.Name, game.Frame, Effect, stun, user.Target.Name, user.Position, EffectOffset));
    }
}
[CreateAssetMenu(fileName = "JiangshiUlt", menuName = "EffectConfig/JiangshiUltEffect")]
public class JiangshiUltEffect : ActionEffect
{
    public string Effect;
    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        Target.Target.Game.AddEvent(new JiangshiUltEvent(Target.Target.Name, Target.Target.Game.Frame));
        Target.Target.AddState(new JiangshiUltState(Effect));
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
