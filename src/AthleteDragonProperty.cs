/// <summary>
/// In-game property whose attack and defence bonus starts at 10 and drops by one for every two
/// seconds of elapsed frames.
/// </summary>
[System.Serializable]
public class AthleteDragonProperty : AthleteProperty
{
	public override int ID => 24;
	public override bool InGameProperty => true;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return data.IsInGame;
	}

	public override int GetAttack(PropertyCheckData data)
	{
		if (!IsApplyed(data))
			return 0;

		// Integer division: at 60 frames per second, frame 600 gives 10 - 600 / 120 = 5, and after
		// twenty seconds the value keeps falling below zero.
		return 10 - data.Frame / (Store.Global.Config.Game.Setting.FramePerSecond * 2);
	}

	public override int GetDefence(PropertyCheckData data)
	{
		if (!IsApplyed(data))
			return 0;

		return 10 - data.Frame / (Store.Global.Config.Game.Setting.FramePerSecond * 2);
	}
}
