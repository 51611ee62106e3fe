/*
 * Fills one lineup card for an athlete with a team background, champion experience slots and a
 * property slot for each property. An experience slot is marked as picked when a
 * GamePickBonusEvent targets this athlete with that champion. Unless checkProperty is false, it
 * then builds a PropertyCheckData and adds up the condition effects of every property of the other
 * athletes passed in. It hands that data, with any stat bonus event, to AthleteBrief.AdjustStat.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Ver2;

public class MatchSelectSlot : MonoBehaviour
{
    public readonly List<GameObject> PropertySlots = new();

    public GameObject BlueBG;
    public GameObject RedBG;
    public GameObject PropSlot;
    public RectTransform PropHover;

    public int ID;

    public void Init(MatchHandler handler, Athlete info, TeamType team, List<Athlete> others, bool checkProperty = true)
    {
        ID = info.ID;

        // Slots from an earlier Init are destroyed first, so repeated Init calls do not pile up
        // property icons.
        foreach (var prop in PropertySlots)
            Destroy(prop);

        PropertySlots.Clear();

        GetComponent<AthleteBrief>().Init(info);

        BlueBG.SetActive(team == TeamType.Blue);
        RedBG.SetActive(team == TeamType.Red);

        var events = handler.Events.OfType<GamePickBonusEvent>()
            .Where(e => e.Target == info).ToList();

        foreach (var slot in GetComponent<AthleteBrief>().ExpSlots)
        {
            slot.GetComponent<ExpColorSetter>().Init(team, info, null);
            var champ = slot.GetComponent<Ver2.MemberChampSlot>().Champ;
            slot.GetComponent<Ver2.MemberChampSlot>().SetPick(events.Find(e => e.Champ == champ) != null, info.GetExp(champ));
        }

        foreach (var property in info.Properties)
        {
            var slot = Instantiate(PropSlot);
            slot.GetComponent<Ver2.MemberPropertySlot>().Init(property);
            slot.transform.SetParent(PropHover, false);

            PropertySlots.Add(slot);
        }

        // others is not read before this return, which is why MatchSelectPanel can pass null when
        // checkProperty is false.
        if (!checkProperty)
            return;

        var data = new PropertyCheckData
        {
            IsInGame = false,
            IsChange = handler.IsChange(info),
            IsLastSet = handler.IsLastSet,
            Team = team,
            NeedWin = handler.WinMatch,
            Condition = 0,
            Champ = -1
        };

        foreach (var other in others)
            data.Condition += other.Properties.Sum(p => p.GetConditionEffect(data));

        // When no GameStatBonusEvent targets this athlete, the attack and defence bonuses are 0.
        var stat = handler.Events.OfType<GameStatBonusEvent>().ToList().Find(e => e.Target == info);
        GetComponent<AthleteBrief>().AdjustStat(data, stat?.Attack ?? 0, stat?.Defence ?? 0);
    }

    public void Select()
    {
        GetComponent<UIHover>().Focused = true;
    }

    public void Deselect()
    {
        GetComponent<UIHover>().Focused = false;
    }
}
