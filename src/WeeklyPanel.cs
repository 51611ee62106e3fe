/*
 * Weekly activity hub that refreshes remaining activities, gold and the hovered slot's description
 * each frame. It opens the streaming, special and mental athlete popups.
 */
using System.Collections.Generic;
using UnityEngine;
using Syvovan.UI;
using UnityEngine.UI;

public class WeeklyPanel : Ver2.PopupWindow
{
	public I18nLabel Desc;
	public I18nLabel State;
	public List<ActivitySlot> Slots;
	public StreamingAthleteSelect Streaming;
	public SpecialAthleteSelect Special;
	public MentalAthleteSelect Mental;
	public Text Gold;

	protected override void OpenInternal()
	{
		Desc.text = "";
		UpdateState();
	}

	public void OpenStreaming()
	{
		OpenNext(Streaming);
	}

	public void OpenSpecial()
	{
		OpenNext(Special);
	}

	public void OpenMental()
	{
		OpenNext(Mental);
	}

	private void OpenNext(Ver2.PopupWindow next)
	{
		// Opening any activity is blocked with a warning modal when no activities remain;
		// otherwise focus is popped before the next popup opens.
		if(Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).RemainActivity == 0)
		{
			Modal.Init("weekly.warn_count");
			return;
		}

		FocusStack.Pop(true);
		next.Open();
	}

	private void UpdateState()
	{
		var patternData = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
		State.SetBuildParam(new Dictionary<string, string>()
		{
			{ "remain", $"{patternData.RemainActivity}" },
			{ "count", $"{patternData.Facility.MaxActivity}" },
		});
		Gold.text = $"{patternData.Gold}";
	}

	public void Update()
	{
		UpdateState();
		// If several slots report hover, the last one in the list wins. Desc keeps its text after
		// the pointer leaves until reopening clears it.
		foreach(var slot in Slots)
			if(slot.GetComponent<UIHover>().IsHover)
				Desc.text = slot.DescKey;
	}
}
