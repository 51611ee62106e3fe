/// <summary>
/// Always lowers the tank multiplier buff by 5, the reverse of the glass body property.
/// </summary>
[System.Serializable]
public class AthleteIronBodyProperty : AthleteProperty
{
	public override int ID => 27;

	public override StatBuff GetBuff(PropertyCheckData data)
	{
		return new StatBuff { TankMult = -5 };
	}
}
