/*
 * Opens a champion picker for an athlete. It shows the athlete through ScrimAthleteInfo, lays out
 * one SoloRankSlot per champion of today's patch in a grid, and focuses the first slot. A slot's
 * OnSelect calls Select, which dims the page and asks for confirmation. Yes shows a follow-up
 * message and closes the picker; no undims it and restores the earlier focus.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SoloRankUI : MonoBehaviour
{
    public Config Config;
    public ScrimAthleteInfo Info;
    public GameObject SlotPrefab;
    private readonly List<GameObject> Slots = new List<GameObject>();

    public BanPickInfo ChampInfo;

    public GameObject Contents;
    public GameObject Dimmed;

    public I18nLabel Header;

    private GameObject LastSelect;

    [NonSerialized]
    private Athlete Athlete;

    public void Init(Athlete athlete)
    {
        Athlete = athlete;
        gameObject.SetActive(true);

        foreach (var s in Slots)
            Destroy(s);
        // Destroying the earlier slots keeps grids from stacking when Init runs again.
        Slots.Clear();

        Header.SetBuildParam(new() { { "name", athlete.Name } });
        Info.Init(athlete);

        // height holds the Contents width; colCount is how many whole slots fit across, so 500 /
        // 96 gives 5. A result of 0 would make i % colCount throw.
        var height = Contents.GetComponent<RectTransform>().rect.width;
        var size = SlotPrefab.GetComponent<RectTransform>().rect.width;
        var colCount = Mathf.FloorToInt(height / size);

        var todayPatch = Store.Global.Get<TodayData>().Patch;
        var champions = Config.Game.GetChampionsByPatch(todayPatch);

        for (var i = 0; i < champions.Count; ++i)
        {
            // Row-major fill: with 5 columns, index 7 lands at column 2, row 1, placed at (192,
            // -96) for 96-wide slots.
            var x = i % colCount;
            var y = (i / colCount);

            EntityViewInfo champInfo = Config.GetEntityViewInfo(champions[i].Name);
            GameObject slot = AddSlot(x, y, size, champInfo);
            Slots.Add(slot);
        }

        // Slots[0] requires at least one champion for the patch; selection is applied two frames
        // later.
        StartCoroutine(SetSelected(Slots[0]));
    }

    private IEnumerator SetSelected(GameObject obj)
    {
        yield return null;
        yield return null;
        EventSystem.current.SetSelectedGameObject(obj);
    }

    private GameObject AddSlot(int x, int y, float size, EntityViewInfo entityViewInfo)
    {
        // 컨텐츠 오브젝트를 프리팹으로부터 복제한다.
        GameObject content = Instantiate(SlotPrefab);
        RectTransform rect = content.GetComponent<RectTransform>();

        // 다른 팁 내용 부모 설정
        rect.SetParent(Contents.transform);
        rect.localScale = new Vector3(1, 1, 1);
        rect.anchoredPosition = new Vector2(x * size, -y * size);

        // Each slot gets the shared ChampInfo and this UI, so its OnSelect routes back to Select.
        content.GetComponent<SoloRankSlot>().Init(ChampInfo, this, entityViewInfo);
        return content;
    }

    public void Select(string name)
    {
        Dimmed.SetActive(true);
        // Focus is saved and cleared while the dialog is up; Cancel restores it, and
        // SelectComplete leaves it cleared.
        LastSelect = EventSystem.current.currentSelectedGameObject;
        EventSystem.current.SetSelectedGameObject(null);
        // 메세지
        Dictionary<string, string> build = new()
        {
            { "champion", I18n.Info.Table.Get($"champion.{name.ToEnLower()}") }
        };

        // build fills the champion parameter in both the message and the yes label; only the yes
        // choice carries the name on to SelectComplete.
        MessageInfo message = new()
        {
            Title = Athlete.Name,
            Messages = new string[] { new I18nString("athlete.solo_rank2.message", I18n.Info.Table).Build(build) },
            IsBigChoice = true,
            Choices = new ChoiceInfo[]
            {
                new()
                {
                    Name = new I18nString("athlete.solo_rank2.choice.yes", I18n.Info.Table).Build(build),
                    Callback = () => SelectComplete(name)
                },
                new()
                {
                    Name = I18n.Info.Table.Get("athlete.solo_rank2.choice.no"),
                    Callback = () => StartCoroutine(Cancel())
                }
            }
        };
        Chat.View(message);
    }

    private void SelectComplete(string name)
    {
        Dimmed.SetActive(false);
        // 메세지
        Dictionary<string, string> build = new()
        {
            { "champion", I18n.Info.Table.Get($"champion.{name.ToEnLower()}") }
        };

        MessageInfo message = new()
        {
            Title = Athlete.Name,
            Messages = new string[] { new I18nString("athlete.solo_rank3.message", I18n.Info.Table).Build(build) },
            Choices = new ChoiceInfo[] { }
        };

        Chat.View(message);

        // Deactivating the panel also stops coroutines started on this object.
        gameObject.SetActive(false);
    }

    private IEnumerator Cancel()
    {
        Dimmed.SetActive(false);
        // Restoring focus waits two frames after undimming, as SetSelected does.
        yield return null;
        yield return null;
        EventSystem.current.SetSelectedGameObject(LastSelect);
    }
}
