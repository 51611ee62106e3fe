/*
 * Shows a team's details in a popup. The caller passes a team id to Open, which stores it before
 * opening the window. When OpenInternal runs, it reads that id to look up the team's info and
 * today's data in the global Store. It fills the logo, the localized name and the gold amount. It
 * then rebuilds one athlete slot per athlete on the team.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ver2;

public class AthleteInfoPopup : PopupWindow
{

    public Image Logo;
    public I18nLabel Name;
    public Text Gold;
    public Transform Container;
    public GameObject SlotPrefab;

    private int TeamID;

    public void Open(int id)
    {
        // The id is stored before Open() so that OpenInternal, when it runs, looks up this team
        // rather than the previous one.
        TeamID = id;
        Open();
    }

    protected override void OpenInternal()
    {
        base.OpenInternal();

        var team = Store.Global.Get<TeamInfo>(TeamID);
        var data = Store.Global.Get<TodayData>(TeamID);
        Logo.sprite = team.Logo;
        Name.SetBuildParam(new Dictionary<string, string> { { "team", team.Name } });
        Gold.text = $"{data.Gold}";
        var loaded = team.Athletes;
        // The container is cleared first, so reopening the popup rebuilds the list instead of
        // appending to it.
        ObjectPool.ClearChild(Container);
        foreach (var o in loaded)
        {
            var obj = Instantiate(SlotPrefab);
            obj.GetComponent<AthleteBrief>().Init(o);
            obj.transform.SetParent(Container, false);
        }
    }
}
