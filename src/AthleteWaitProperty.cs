/*
 * In-game property whose attack and defence start at -10 and rise by one every two seconds of
 * elapsed frames, the reverse of the dragon property.
 */
using UnityEngine;

[System.Serializable]
public class AthleteWaitProperty : AthleteProperty
{
	public override int ID => 23;
	public override bool InGameProperty => true;

	public override bool IsApplyed(PropertyCheckData data)
	{
		return data.IsInGame;
	}

	public override int GetAttack(PropertyCheckData data)
	{
		if (!IsApplyed(data))
			return 0;

		// Integer division: at 60 frames per second, frame 1200 gives -10 + 1200 / 120 = 0, and
		// later frames keep it rising above zero.
		return -10 + data.Frame / (Store.Global.Config.Game.Setting.FramePerSecond * 2);
	}

	public override int GetDefence(PropertyCheckData data)
	{
		if (!IsApplyed(data))
			return 0;

		return -10 + data.Frame / (Store.Global.Config.Game.Setting.FramePerSecond * 2);
	}
}
