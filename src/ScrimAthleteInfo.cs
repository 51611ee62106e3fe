/*
 * Extends the athlete stat panel with a condition label, a property grid and a row of champion
 * slots built from the athlete's champion experience. SetChampion adds that champion's experience
 * to Attack and Defence and shows the indicator on the slot whose ChampKey matches. Init(Athlete)
 * runs the base panel, resets the selection to an empty key, then rebuilds condition, properties
 * and champions.
 */
using UnityEngine;
using System.Collections.Generic;
using Syvovan;
using Syvovan.UI;
using UnityEngine.UI;

public class ScrimAthleteInfo : AthleteStatSlot
{
    public Config Config;
    public ConditionLabel Condition;
    public Transform ChampionList;
    public GameObject ChampionSlotPrefab;
    public GridContainer Properties;
    public GameObject PropertyPrefab;

    public Color EquipColor;
    public Color ChampColor;

    private readonly List<GameObject> Champions = new List<GameObject>();
    private bool SelectedState = false;
    private string Selected;

    public void SetChampion(string champ)
    {
        Selected = champ;
        // The same exp is added to both stats, so Attack 50 with exp 3 shows 53 followed by a
        // small (+3) in ChampColor, and only when exp is positive.
        int exp = GetInfo().GetExp(champ);
        InitAttack(GetInfo().Attack, exp);
        InitDefence(GetInfo().Defence, exp);

        foreach (var obj in Champions)
        {
            // The true argument finds the indicator even while inactive, as it is on every slot
            // after this loop except the matching one.
            SelectedIndicator indicator = obj.GetComponentInChildren<SelectedIndicator>(true);
            indicator.gameObject.SetActive(false);
            indicator.Used = SelectedState;
            if (obj.GetComponent<ScrimChampion>().ChampKey == champ)
            {
                indicator.Used = false;
                indicator.gameObject.SetActive(true);
            }
        }
    }

    private void InitAttack(int value, int champ)
    {
        Attack.text = $"{value + champ}";
        if (champ > 0) Attack.text += $"<color=#{ColorUtility.ToHtmlStringRGB(ChampColor)}><size=6>(+{champ})</size></color>";
    }

    private void InitDefence(int value, int champ)
    {
        Defence.text = $"{value + champ}";
        if (champ > 0) Defence.text += $"<color=#{ColorUtility.ToHtmlStringRGB(ChampColor)}><size=6>(+{champ})</size></color>";
    }

    private void Init(Athlete athlete, int condition)
    {
        if (Condition)
            Condition.Init(condition, 0);

        if (Properties)
        {
            // An athlete with no properties still gets one row, passed null, which InitProperty
            // turns into the key athlete.property.null.name.
            if (athlete.Properties.Count == 0)
                Properties.Init(PropertyPrefab, InitProperty, new List<AthleteProperty>() { null });
            else
                Properties.Init(PropertyPrefab, InitProperty, athlete.Properties);
        }

        InitChampions(athlete.GetExps());
    }

    public override void Init(Athlete athlete)
    {
        base.Init(athlete);
        // The empty key runs before InitChampions, so it resets the stat labels and the indicators
        // of the slots present at that moment.
        SetChampion("");
        Init(athlete, athlete.Condition);
    }

    private void InitProperty(GameObject obj, AthleteProperty data)
    {
        var name = (data == null) ? "null" : data.Name;
        obj.GetComponent<I18nLabel>().text = $"athlete.property.{name}.name";
    }

    // 사용자의 개인 성장도
    private void InitChampions(List<ChampionExp> exps)
    {
        // Slots from the previous athlete are destroyed before new ones are laid out.
        foreach (var champObj in Champions)
            Destroy(champObj);
        Champions.Clear();

        // Each slot sits at the summed width of the slots before it, so three slots 40 wide land
        // at x = 0, 40 and 80.
        float currentX = 0;
        foreach (var ch in exps)
        {
            GameObject champObj = AddObject(ChampionSlotPrefab, currentX);
            var info = champObj.GetComponent<ScrimChampion>();

            var key = ch.Name;
            var exp = ch.Value;
            info.Init(key, exp.Champ);
            Champions.Add(champObj);

            // 다음 오브젝트를 위해서...
            currentX += champObj.GetComponent<RectTransform>().rect.width;
        }
    }

    private GameObject AddObject(GameObject prefab, float x)
    {
        // 컨텐츠 오브젝트를 프리팹으로부터 복제한다.
        GameObject content = Instantiate(prefab);
        RectTransform rect = content.GetComponent<RectTransform>();

        // 다른 팁 내용 부모 설정
        rect.SetParent(ChampionList);
        // SetParent keeps the world transform by default, so local scale is reset to 1 after
        // reparenting.
        rect.localScale = new Vector3(1, 1, 1);
        rect.anchoredPosition = new Vector2(x, 0);
        return content;
    }
}
