/// <summary>
/// Gives 5 attack and 5 defence to an athlete on the red team, and 0 to anyone else.
/// </summary>
[System.Serializable]
public class AthleteRedProperty : AthleteProperty
{
	public override int ID => 37;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return data.Team == TeamType.Red;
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
