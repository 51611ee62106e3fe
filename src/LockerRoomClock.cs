/*
 * Shows the in-game time from the stored day data as four digit sprites, refreshed every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class LockerRoomClock : MonoBehaviour
{
    public List<Sprite> Digit;
    public SpriteRenderer Hour1;
    public SpriteRenderer Hour2;
    public SpriteRenderer Minute1;
    public SpriteRenderer Minute2;

    public void Update()
    {
        var now = Store.Global.Get<TodayData>(0);
        // For example, 9:05 shows as 0, 9, 0, 5, so Digit needs sprites for 0 through 9.
        Hour1.sprite = Digit[now.Hour / 10];
        Hour2.sprite = Digit[now.Hour % 10];
        Minute1.sprite = Digit[now.Minute / 10];
        Minute2.sprite = Digit[now.Minute % 10];
    }
}
