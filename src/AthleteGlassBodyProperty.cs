/// <summary>
/// Always adds 5 to the tank multiplier buff, with no condition checked.
/// </summary>
[System.Serializable]
public class AthleteGlassBodyProperty : AthleteProperty
{
	public override int ID => 28;

	public override StatBuff GetBuff(PropertyCheckData data)
	{
		return new StatBuff { TankMult = 5 };
	}
}
