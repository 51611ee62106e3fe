/*
 * Binds an athlete to its brief display and sends that athlete back to the selection popup when
 * clicked.
 */
using UnityEngine;
using Ver2;

public class StreamingAthleteSlot : MonoBehaviour
{
	private StreamingAthleteSelect UI;

	public void Init(StreamingAthleteSelect ui, Athlete athlete)
	{
		UI = ui;
		GetComponent<AthleteBrief>().Init(athlete);
	}

	public void Click()
	{
		UI.Select(GetComponent<AthleteBrief>().GetInfo());
	}
}
