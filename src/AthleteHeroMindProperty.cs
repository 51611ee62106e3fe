/// <summary>
/// In-game property that favours the trailing side: +10 attack and defence when the athlete's team
/// is behind, -10 when it is ahead, and 0 on level scores.
/// </summary>
[System.Serializable]
public class AthleteHeroMindProperty : AthleteProperty
{
	public override int ID => 14;
	public override bool InGameProperty => true;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return data.IsInGame && data.BlueScore != data.RedScore;
	}

	public override int GetAttack(PropertyCheckData data)
	{
		// The leading case is tested first; for a blue athlete at 1–2 it fails and the second
		// branch returns 10. This does not consult IsApplyed, so only team and scores decide the
		// value.
		if (data.Team == TeamType.Blue && data.BlueScore > data.RedScore || data.Team == TeamType.Red && data.BlueScore < data.RedScore)
			return -10;
		else if (data.Team == TeamType.Blue && data.BlueScore < data.RedScore || data.Team == TeamType.Red && data.BlueScore > data.RedScore)
			return 10;

		return 0;
	}

	public override int GetDefence(PropertyCheckData data)
	{
		// Same branches as GetAttack: ahead gives -10, behind gives 10, level gives 0.
		if (data.Team == TeamType.Blue && data.BlueScore > data.RedScore || data.Team == TeamType.Red && data.BlueScore < data.RedScore)
			return -10;
		else if (data.Team == TeamType.Blue && data.BlueScore < data.RedScore || data.Team == TeamType.Red && data.BlueScore > data.RedScore)
			return 10;

		return 0;
	}
}
