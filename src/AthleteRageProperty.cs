/*
 * In-game property adding one attack per 5% of health lost once health is at 95% or below.
 */
using UnityEngine;

[System.Serializable]
public class AthleteRageProperty : AthleteProperty
{
	public override int ID => 29;
	public override bool InGameProperty => true;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return data.IsInGame && data.Hp * 100 <= data.MaxHp * 95;
	}

	public override int GetAttack(PropertyCheckData data)
	{
		if (!IsApplyed(data))
			return 0;

		// Hp 40 of MaxHp 100 gives (100 - 40) / 5 = 12; Mathf.Max keeps a MaxHp of 0 from dividing
		// by zero.
		return (100 - data.Hp * 100 / Mathf.Max(data.MaxHp, 1)) / 5;
	}
}
