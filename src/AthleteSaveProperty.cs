/// <summary>
/// Always applies, giving +10 attack and defence when the check data flags IsChange and -10 when it
/// does not.
/// </summary>
[System.Serializable]
public class AthleteSaveProperty : AthleteProperty
{
	public override int ID => 16;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return true;
	}

	public override int GetAttack(PropertyCheckData data)
	{
		if (data.IsChange)
			return 10;
		else
			return -10;
	}

	public override int GetDefence(PropertyCheckData data)
	{
		if (data.IsChange)
			return 10;
		else
			return -10;
	}
}
