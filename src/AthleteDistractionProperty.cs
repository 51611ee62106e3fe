/// <summary>
/// Target property whose only change is to create a distraction breaker for enemy targeting.
/// </summary>
[System.Serializable]
public class AthleteDistractionProperty : AthleteTargetProperty
{
	public override int ID => 21;

	public override ActionTargetBreaker CreateEnemyBreaker(IRandomInterface rnd)
	{
		return new ActionTargetDistractionBreaker(rnd);
	}
}
