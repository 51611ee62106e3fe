/// <summary>
/// In-game property that cuts attack speed by 5 while the athlete is at exactly full health, the
/// opposite of the safe property.
/// </summary>
[System.Serializable]
public class AthleteSlothProperty : AthleteProperty
{
	public override int ID => 30;
	public override bool InGameProperty => true;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return data.IsInGame && data.Hp == data.MaxHp;
	}

	public override StatBuff GetBuff(PropertyCheckData data)
	{
		if (!IsApplyed(data))
			return new StatBuff();

		return new StatBuff { AttackSpeed = -5 };
	}
}
