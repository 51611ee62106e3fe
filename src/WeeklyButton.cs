/*
 * Highlights the button once the player has no activities left.
 */
using UnityEngine;

public class WeeklyButton : MonoBehaviour
{
	private void Update()
	{
		int count = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).RemainActivity;
		GetComponent<UIHover>().Focused = (count == 0);
	}
}
