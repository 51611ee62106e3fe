/*
 * Popup that lists the team's athletes for streaming. Opening it turns on the streaming camera and
 * fills the list with slots; picking an athlete passes it to the mission popup, and closing
 * returns to the weekly panel.
 */
using Syvovan.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StreamingAthleteSelect : Ver2.PopupWindow
{
	public WeeklyPanel Weekly;
	public StreamingMissionSelect Mission;
	public GameObject SlotPrefab;
	public UIList List;
	public Text Gold;
	public GameObject StreamingCamera;

	private void Update()
	{
		Gold.text = $"{Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Gold}";
	}

	protected override void OpenInternal()
	{
		var athletes = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Athletes;
		StreamingCamera.SetActive(true);
		List.Init<Athlete>(SlotPrefab, (obj, data) =>
		{
			obj.GetComponent<StreamingAthleteSlot>().Init(this, data);
		}, athletes);
		// Called once directly so the gold label is filled before the first frame.
		Update();
	}

	public void Select(Athlete athlete)
	{
		FocusStack.Pop(true);
		Mission.Open(athlete);
	}

	public override void Close()
	{
		base.Close();
		Weekly.Open();
	}
}
