/*
 * Running totals for one athlete; Add folds in one match stat and counts it as one more set
 * played.
 */
using System;

[Serializable]
public class PlayerResult
{
	public Athlete Athlete;
	public int Deal;
	public int Heal;
	public int Tank;
	public int Kill;
	public int Assist;
	public int Death;
	public int Set;

	public void Add(MatchStat stat)
	{
		Kill += stat.Kill;
		Death += stat.Death;
		Assist += stat.Assist;
		Heal += stat.Healing;
		Tank += stat.Tanking;
		Deal += stat.Dealing;
		Set++;
	}
}
