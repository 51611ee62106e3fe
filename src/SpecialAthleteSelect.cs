/*
 * Popup that lists the player's athletes for special training. Picking a slot pops focus and opens
 * the training selection for that athlete, and closing returns to the weekly panel. Every frame it
 * also refreshes the gold label and picks a background from the facility's athlete limit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Syvovan;
using Syvovan.UI;

public class SpecialAthleteSelect : Ver2.PopupWindow
{
    public List<Sprite> Backgrounds;

    public WeeklyPanel Weekly;
    public SpecialTrainingSelect Training;

    public GameObject SlotPrefab;
    public UIList    List;

    public Text Gold;

    public GameObject SpecialCamera;
    public SpriteRenderer Background;

    private void Update()
    {
        TodayData today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
        Gold.text = string.Format("{0}", today.Gold);

        // Maps the athlete limit to a background index; for example, 6 gives index 0 and 8 gives
        // index 1.
        int idx = (today.Facility.AthleteLimit - 6) / 2;
        Background.sprite = Backgrounds[idx];
    }

    protected override void OpenInternal()
    {
        var athletes = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Athletes;
        SpecialCamera.SetActive(true);
        List.Init(SlotPrefab,
            (GameObject obj, Athlete data) => {
                obj.GetComponent<SpecialAthleteSlot>().Init(this, data);
            }, athletes);

        Update();
    }

    public void Select(Athlete athlete)
    {
        FocusStack.Pop(true);
        Training.Open(athlete);
    }

    public override void Close()
    {
        base.Close();
        Weekly.Open();
    }
}
