/// <summary>
/// Returns a condition effect of 20 every time, without looking at the check data.
/// </summary>
[System.Serializable]
public class AthleteMoodmakerProperty : AthleteProperty
{
	public override int ID => 22;

	public override int GetConditionEffect(PropertyCheckData data)
	{
		return 20;
	}
}
