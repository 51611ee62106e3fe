/// <summary>
/// Always adds 10 to the heal multiplier buff, whatever the check data holds.
/// </summary>
[System.Serializable]
public class AthleteHealerProperty : AthleteProperty
{
	public override int ID => 18;

	public override StatBuff GetBuff(PropertyCheckData data)
	{
		return new StatBuff { HealMult = 10 };
	}
}
