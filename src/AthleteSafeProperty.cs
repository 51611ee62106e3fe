/// <summary>
/// In-game property granting 5 attack speed while the athlete is at exactly full health, and no
/// buff after any damage.
/// </summary>
[System.Serializable]
public class AthleteSafeProperty : AthleteProperty
{
	public override int ID => 31;
	public override bool InGameProperty => true;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return data.IsInGame && data.Hp == data.MaxHp;
	}

	public override StatBuff GetBuff(PropertyCheckData data)
	{
		if (!IsApplyed(data))
			return new StatBuff();

		return new StatBuff { AttackSpeed = 5 };
	}
}
