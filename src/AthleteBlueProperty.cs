/// <summary>
/// Gives 5 attack and 5 defence to an athlete on the blue team, and 0 to anyone else.
/// </summary>
[System.Serializable]
public class AthleteBlueProperty : AthleteProperty
{
	public override int ID => 36;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return data.Team == TeamType.Blue;
	}

	public override int GetAttack(PropertyCheckData data)
	{
		if (!IsApplyed(data))
			return 0;

		return 5;
	}

	public override int GetDefence(PropertyCheckData data)
	{
		if (!IsApplyed(data))
			return 0;

		return 5;
	}
}
