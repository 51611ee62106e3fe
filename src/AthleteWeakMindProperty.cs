/// <summary>
/// In-game property that favours the leading side: +10 attack and defence when the athlete's team
/// is ahead, -10 when it is behind, and 0 on level scores.
/// </summary>
[System.Serializable]
public class AthleteWeakMindProperty : AthleteProperty
{
	public override int ID => 15;
	public override bool InGameProperty => true;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return data.IsInGame && data.BlueScore != data.RedScore;
	}

	public override int GetAttack(PropertyCheckData data)
	{
		// A red athlete at blue 2, red 1 is behind, so the first test fails and the second returns
		// -10. IsApplyed is not consulted here, so only team and scores decide.
		if (data.Team == TeamType.Blue && data.BlueScore > data.RedScore || data.Team == TeamType.Red && data.BlueScore < data.RedScore)
			return 10;
		else if (data.Team == TeamType.Blue && data.BlueScore < data.RedScore || data.Team == TeamType.Red && data.BlueScore > data.RedScore)
			return -10;

		return 0;
	}

	public override int GetDefence(PropertyCheckData data)
	{
		// Same branches as GetAttack: ahead gives 10, behind gives -10, level gives 0.
		if (data.Team == TeamType.Blue && data.BlueScore > data.RedScore || data.Team == TeamType.Red && data.BlueScore < data.RedScore)
			return 10;
		else if (data.Team == TeamType.Blue && data.BlueScore < data.RedScore || data.Team == TeamType.Red && data.BlueScore > data.RedScore)
			return -10;

		return 0;
	}
}
