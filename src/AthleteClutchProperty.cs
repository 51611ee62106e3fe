/// <summary>
/// Gives 20 attack and 20 defence when the check data marks the last set, and 0 in any other set.
/// </summary>
[System.Serializable]
public class AthleteClutchProperty : AthleteProperty
{
	public override int ID => 25;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return data.IsLastSet;
	}

	public override int GetAttack(PropertyCheckData data)
	{
		if (!IsApplyed(data))
			return 0;

		return 20;
	}

	public override int GetDefence(PropertyCheckData data)
	{
		if (!IsApplyed(data))
			return 0;

		return 20;
	}
}
