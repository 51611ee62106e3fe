/*
 * In-game property giving 10 attack and 10 defence only while both team scores are still zero, and
 * 0 once either side has scored.
 */
using UnityEngine;

[System.Serializable]
public class AthleteFirstProperty : AthleteProperty
{
	public override int ID => 19;
	public override bool InGameProperty => true;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return data.IsInGame && data.BlueScore + data.RedScore == 0;
	}

	public override int GetAttack(PropertyCheckData data)
	{
		if (IsApplyed(data))
			return 10;
		return 0;
	}

	public override int GetDefence(PropertyCheckData data)
	{
		if (IsApplyed(data))
			return 10;
		return 0;
	}
}
