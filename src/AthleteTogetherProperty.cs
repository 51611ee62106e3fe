/// <summary>
/// Makes enemy targeting use the Attacked policy, passing the random source and 9999 to the
/// breaker.
/// </summary>
[System.Serializable]
public class AthleteTogetherProperty : AthleteTargetProperty
{
	public override int ID => 20;

	public override ActionTargetBreaker CreateEnemyBreaker(IRandomInterface rnd)
	{
		return new ActionTargetBreaker(ActionTargetPolicy.Attacked, rnd, 9999);
	}
}
