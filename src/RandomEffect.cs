using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RandomActions
{
    public List<ActionEffect> Effects;
}

[CreateAssetMenu(fileName = "Random", menuName = "Config/RandomEffect")]
public class RandomEffect : ActionEffect
{
    public RangeInfo RandomCount;               // 발동 횟수.
    public int StartDelay;                      // 첫 효과 적용까지의 딜레이.
    public int Period;                          // 효과 적용 주기. Duration 과 (Delay + Period x Random Count) 이 값을 비교해서 
                                                // Duration 가 작다면 Duration 이 적용되고, Random Count는 재추산됨.
    public List<RandomActions> Effects;
    public bool WithCaster;                     // 시전자 포함 여부.
    public string EffectType;
    public Vector2Int Offset;                   // 사용자 위치로부터 오프셋.

    public override void Apply(ActionTarget user, ActionTarget target)
    {
        Vector2Int pos = user.Target.Position + Offset;
        Game game = user.Target.Game;

        // Count and choice use the game's random source, keeping results tied to the game.
        int count = game.Random.Range(RandomCount.Min, RandomCount.Max + 1);
        int index = game.Random.Range(0, Effects.Count);

        RandomRunner runner = new RandomRunner(EffectType, count, user.Target, WithCaster, StartDelay, Period, pos, Effects[index].Effects);
        game.AddEntity(runner);
        game.AddEvent(new SpawnEvent(runner.Name, game.Frame, pos));
        // The chosen index and count are sent so the client shows the same roll.
        game.AddEvent(new RandomStateEvent(runner.Name, game.Frame, user.Target.Name, EffectType, index, count));
    }

    protected override float EffectScore(Actionable user, ActionTarget target)
    {
        return 2;
    }
}
