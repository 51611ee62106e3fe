/*
 * Mission button that holds its option type, success probability and reward range. It shows the
 * localized mission text with its value and percentage, and sends all three to the mission popup
 * when clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StreamingMissionSlot : MonoBehaviour
{
	public StreamingConfig Config;
	public Text Label;

	public int Type;
	public int Prob;
	public RangeInfo Reward;

	private StreamingMissionSelect UI;
	private int Idx;

	public void Init(StreamingMissionSelect ui, int idx, int type, int prob, int value, RangeInfo reward)
	{
		UI = ui;
		Idx = idx;
		Type = type;
		Prob = prob;
		Reward = reward;
		string content = new I18nString($"weekly.streaming.mission[{type}]", I18n.Info.Table).Build(new Dictionary<string, string>()
		{
			{ "value", $"{value}" },
		});
		Label.text = $"{content}[{prob}%]";
	}

	public void Click()
	{
		UI.Select(Idx, Prob, Reward);
	}
}
