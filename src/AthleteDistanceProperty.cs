/// <summary>
/// Gives 5 attack speed when the athlete's champion, looked up in the game config, is a ranger; a
/// champion missing from config gets nothing.
/// </summary>
[System.Serializable]
public class AthleteDistanceProperty : AthleteProperty
{
	public override int ID => 34;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return Store.Global.Config.Game.GetChampion(data.Champ)?.Category == ChampionCategory.Ranger;
	}

	public override StatBuff GetBuff(PropertyCheckData data)
	{
		if (!IsApplyed(data))
			return new StatBuff();

		return new StatBuff { AttackSpeed = 5 };
	}
}
