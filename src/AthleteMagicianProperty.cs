/// <summary>
/// Gives 5 skill speed when the athlete's champion is in the magic category; a champion missing
/// from config gets no buff.
/// </summary>
[System.Serializable]
public class AthleteMagicianProperty : AthleteProperty
{
	public override int ID => 35;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return Store.Global.Config.Game.GetChampion(data.Champ)?.Category == ChampionCategory.Magic;
	}

	public override StatBuff GetBuff(PropertyCheckData data)
	{
		if (!IsApplyed(data))
			return new StatBuff();

		return new StatBuff { SkillSpeed = 5 };
	}
}
