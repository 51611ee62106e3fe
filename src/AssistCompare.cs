/*
 * Compares player results by assists, then treats fewer sets played as greater, and finally falls
 * back to athlete name order.
 */
using System.Collections;
using System.Collections.Generic;

public class AssistCompare : IComparer<PlayerResult>
{
	public int Compare(PlayerResult x, PlayerResult y)
	{
		if (x.Assist < y.Assist)
			return -1;
		else if (x.Assist > y.Assist)
			return 1;

		if (x.Set > y.Set)
			return -1;
		else if (x.Set < y.Set)
			return 1;

		return x.Athlete.Name.CompareTo(y.Athlete.Name);
	}
}
