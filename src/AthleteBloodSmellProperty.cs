/*
 * In-game property that adds two attack per kill once the athlete has at least one kill, capped at
 * 20.
 */
using UnityEngine;

[System.Serializable]
public class AthleteBloodSmellProperty : AthleteProperty
{
	public override int ID => 17;
	public override bool InGameProperty => true;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return data.IsInGame && data.Kill > 0;
	}

	public override int GetAttack(PropertyCheckData data)
	{
		// Ten kills reach the cap: 10 * 2 = 20, and more kills add nothing.
		return Mathf.Min(20, data.Kill * 2);
	}
}
