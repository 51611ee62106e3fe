/// <summary>
/// Makes enemy targeting use the MinTank policy, passing the random source and 9999 to the breaker.
/// </summary>
[System.Serializable]
public class AthleteMinDealProperty : AthleteTargetProperty
{
	public override int ID => 33;

	public override ActionTargetBreaker CreateEnemyBreaker(IRandomInterface rnd)
	{
		return new ActionTargetBreaker(ActionTargetPolicy.MinTank, rnd, 9999);
	}
}
