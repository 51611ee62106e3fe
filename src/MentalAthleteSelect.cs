/*
 * Popup that lists the player's team athletes for mental training. Opening it turns on the mental
 * camera and builds one slot per athlete, with each slot wired back to this popup. Picking a slot
 * pops focus and opens the property selection for that athlete. Closing the popup reopens the
 * weekly panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Syvovan;
using Syvovan.UI;

public class MentalAthleteSelect : Ver2.PopupWindow
{
    public WeeklyPanel Weekly;
    public MentalPropertySelect Property;

    public GameObject SlotPrefab;
    public UIList    List;

    public Text Gold;

    public GameObject MentalCamera;

    private void Update()
    {
        var data = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
        Gold.text = string.Format("{0}", data.Gold);
    }

    protected override void OpenInternal()
    {
        var athletes = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Athletes;
        MentalCamera.SetActive(true);
        List.Init(SlotPrefab,
            (GameObject obj, Athlete data) => {
                obj.GetComponent<MentalAthleteSlot>().Init(this, data);
            }, athletes);

        // Calls Update once so the gold label is correct on the opening frame, not only from the
        // next frame.
        Update();
    }

    public void Select(Athlete athlete)
    {
        FocusStack.Pop(true);
        Property.Open(athlete);
    }

    public override void Close()
    {
        base.Close();
        Weekly.Open();
    }
}
