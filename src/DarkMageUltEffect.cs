/*
 * For each entity from GetTargets, picks one of three stat pairs at random. The entity loses the
 * amount and the user gains a larger amount, both through AddStatPermanentState lasting Duration.
 * The hit and enemy visuals fire for each entity. The user's own visual fires once, and only when
 * there is at least one entity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DarkMageUlt", menuName = "AddStatConfig/DarkMageUltEffect")]
public class DarkMageUltEffect : ActionEffect
{
    public int Attack;
    public int AttackSpeed;
    public int MoveSpeed;
    public int Duration;
    public string MyEffect;
    public string EnemyEffect;
    public string HitEffect;

    /// <summary>
    /// Normally returns every living enemy. Under ReverseTargetState it returns the living allies
    /// other than the user.
    /// </summary>
    List<Targetable> GetTargets(Targetable user)
    {
        if (user.HasState<ReverseTargetState>())
        {
            return user.Game.GetAllLiveEntity<Targetable>((Targetable c) =>
            {
                return !c.IsDead && c.Team == user.Team && c != user;
            });
        }
        return user.Game.GetAllLiveEntity<Targetable>((Targetable c) =>
        {
            return !c.IsDead && c.Team != user.Team;
        });
    }

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        var enemies = GetTargets(user.Target);

        bool userEffect = false;
        Game game = user.Target.Game;

        foreach (Targetable unit in enemies)
        {
            // Branch 0 moves attack and magic, branch 1 moves attack speed, and any other result
            // moves movement speed.
            int index = unit.Game.Random.Range(0, 3);
            if (index == 0)
            {
                // With Attack 10, the entity loses 10 attack and 10 magic, while the user gains 10
                // attack and 20 magic.
                unit.AddState(new AddStatPermanentState(game, user.Target, Duration,
                    new StatBuff { Attack = -Attack, Magic = -Attack }));


                // The user receives a separate state for every entity, so three enemies give the
                // user three gains.
                user.Target.AddState(new AddStatPermanentState(game, user.Target, Duration,
                   new StatBuff { Attack = Attack, Magic = Attack * 2 }));
            }
            else if (index == 1)
            {
                unit.AddState(new AddStatPermanentState(game, user.Target, Duration,
                    new StatBuff { AttackSpeed = -AttackSpeed }));

                // With AttackSpeed 5, the entity loses 5 and the user gains 10.
                user.Target.AddState(new AddStatPermanentState(game, user.Target, Duration,
                    new StatBuff { AttackSpeed = AttackSpeed * 2 }));
            }
            else
            {
                unit.AddState(new AddStatPermanentState(game, user.Target, Duration,
                    new StatBuff { MoveSpeed = -MoveSpeed }));

                user.Target.AddState(new AddStatPermanentState(game, user.Target, Duration,
                    new StatBuff { MoveSpeed = MoveSpeed * 2 }));
            }

            game.AddEvent(new EffectEvent(unit.Name, game.Frame, HitEffect, -1, user.Position));
            game.AddEvent(new EffectEvent(unit.Name, game.Frame, EnemyEffect, Duration, user.Position));

            // This flag keeps the user's visual to one event however many entities are hit.
            if (!userEffect)
            {
                game.AddEvent(new EffectEvent(user.Target.Name, game.Frame, MyEffect, Duration, user.Position));
                userEffect = true;
            }

        }
    }
}
