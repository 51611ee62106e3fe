/// <summary>
/// Swaps in a cockroach breaker for enemy targeting and, in game, grants 2 move speed at 30% health
/// or less.
/// </summary>
[System.Serializable]
public class AthleteCockroachProperty : AthleteTargetProperty
{
	public override int ID => 13;

	public override ActionTargetBreaker CreateEnemyBreaker(IRandomInterface rnd)
	{
		return new ActionTargetCockroachBreaker(rnd);
	}

	public override bool IsApplyed(PropertyCheckData data)
	{
		// Integer form of Hp / MaxHp <= 0.3: Hp 30 of MaxHp 100 gives 300 <= 300, so it applies.
		return data.IsInGame && data.Hp * 10 <= data.MaxHp * 3;
	}

	public override StatBuff GetBuff(PropertyCheckData data)
	{
		if (!IsApplyed(data))
			return new StatBuff();

		return new StatBuff { MoveSpeed = 2 };
	}
}
