/*
 * Builds and refreshes one athlete's summary card: look, name, age, attack and defence, fan count,
 * condition, experience slots, property slots and potential stars. Init resets the bonus state and
 * destroys and respawns every child slot from the given athlete. After that, AdjustStat and
 * SelectChamp only change the bonus fields and call RenderStat to redraw the numbers. Shown attack
 * and defence are the base value plus a property bonus plus the selected champion's experience.
 * SelectChamp reads Info and indexes ExpSlots in step with Info.GetExps(), so it expects Init to
 * have built those slots first, in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class AthleteBrief : MonoBehaviour
    {
        public Syvovan.UI.UILayoutConfig Layout;
        public GameConfig GameConfig;
        public GameObject ExpSlot;
        public GameObject PropSlot;
        public Transform Exp;
        public Transform Prop;
        /// <summary>
        /// When true, empty stars are added after the full ones so the row always reaches three.
        /// </summary>
        public bool ViewEmptyStar;
        public MemberLook Look;
        public I18nLabel Name;
        public Text Attack;
        public Text Defence;
        public Text AttackAdd;
        public Text DefenceAdd;
        public Text Fan;
        public I18nLabel Age;
        public Text AgeText;
        public GameObject StarFull;
        public GameObject StarEmpty;
        public Transform StarContainer;
        public ConditionLabel Condition;
        /// <summary>
        /// Children spawned by the last Init; the next Init destroys them and clears the lists, so
        /// repeated calls never stack slots.
        /// </summary>
        public readonly List<GameObject> ExpSlots = new List<GameObject>();
        public readonly List<GameObject> PropertySlots = new List<GameObject>();
        public readonly List<GameObject> StarSlots = new List<GameObject>();
        /// <summary>
        /// Set only by Init; RenderStat, AdjustStat and SelectChamp all read it.
        /// </summary>
        [NonSerialized] private Athlete Info;
        private int AttackAddValue;
        private int DefenceAddValue;
        private int ExpValue;
        /// <summary>
        /// Condition bonus from the last AdjustStat, passed to the condition label beside the
        /// athlete's base condition.
        /// </summary>
        private int ConditionAdd;
        /// <summary>
        /// When set, the matching stat is drawn in the layout's "Property" colour instead of white.
        /// </summary>
        private bool AttackChanged;
        private bool DefenceChanged;
        public Athlete GetInfo()
        {
            return Info;
        }
        public virtual void Init(Athlete athlete)
        {
            Info = athlete;
            // Bonuses from a previously shown athlete must not carry over to the new one.
            AttackAddValue = 0;
            DefenceAddValue = 0;
            ExpValue = 0;
            AttackChanged = false;
            DefenceChanged = false;
            // Destroy is deferred to the end of the frame, but the lists are cleared at once, so
            // the new slots below never mix with the old ones.
            foreach (var item in ExpSlots)
            {
                Destroy(item);
            }
            foreach (var item in PropertySlots)
            {
                Destroy(item);
            }
            foreach (var item in StarSlots)
            {
                Destroy(item);
            }
            ExpSlots.Clear();
            PropertySlots.Clear();
            StarSlots.Clear();

            // Each container is optional; an unassigned one skips that section and leaves its slot
            // list empty.
            if (Exp)
            {
                foreach (var item in athlete.GetExps())
                {
                    var slot = Instantiate(ExpSlot);
                    slot.GetComponent<MemberChampSlot>().Init(athlete, item, true);
                    slot.transform.SetParent(Exp, false);
                    ExpSlots.Add(slot);
                }
            }

            if (Prop)
            {
                foreach (var item in athlete.Properties)
                {
                    var slot = Instantiate(PropSlot);
                    slot.GetComponent<MemberPropertySlot>().Init(item);
                    slot.transform.SetParent(Prop, false);
                    PropertySlots.Add(slot);
                }
            }

            // Look has no null check, so it must be assigned on every card.
            Look.Init(athlete);
            if (Name)
            {
                Name.text = athlete.Name;
            }
            // RenderStat reads Info, so it can only run after Info is assigned above.
            RenderStat();

            if (Age)
            {
                Age.SetBuildParam(new Dictionary<string, string>
                {
                    {"age", $"{athlete.Age}"},
                });
            }

            if (AgeText)
            {
                AgeText.text = $"{athlete.Age}";
            }

            if (StarContainer)
            {
                for (int i = 0; i < athlete.Potential; i++)
                {
                    var item = Instantiate(StarFull);
                    item.transform.SetParent(StarContainer, false);
                    StarSlots.Add(item);
                }

                // Example: Potential 1 gives one full and two empty stars; Potential 3 or more
                // gives no empty stars.
                if (ViewEmptyStar)
                {
                    for (int i = athlete.Potential; i < 3; i++)
                    {
                        var item = Instantiate(StarEmpty);
                        item.transform.SetParent(StarContainer, false);
                        StarSlots.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the current bonuses to Info's base values. Example: Attack 50, AttackAddValue 5 and
        /// ExpValue 3 show "58", with "(+3)" in AttackAdd; ExpValue is added to defence as well.
        /// </summary>
        private void RenderStat()
        {
            if (Attack)
            {
                if (AttackChanged)
                {
                    Attack.color = Layout.GetColor("Property");
                }
                else
                {
                    Attack.color = Color.white;
                }
                Attack.text = $"{Info.Attack + AttackAddValue + ExpValue}";
            }
            if (Defence)
            {
                if (DefenceChanged)
                {
                    Defence.color = Layout.GetColor("Property");
                }
                else
                {
                    Defence.color = Color.white;
                }
                Defence.text = $"{Info.Defence + DefenceAddValue + ExpValue}";
            }
            if (AttackAdd)
            {
                // The add labels show only for a positive experience bonus; zero or a negative
                // value hides them.
                AttackAdd.gameObject.SetActive(ExpValue > 0);
                if (ExpValue > 0)
                {
                    AttackAdd.text = $"(+{ExpValue})";
                }
            }
            if (DefenceAdd)
            {
                DefenceAdd.gameObject.SetActive(ExpValue > 0);
                if (ExpValue > 0)
                {
                    DefenceAdd.text = $"(+{ExpValue})";
                }
            }
            if (Fan)
            {
                Fan.text = $"{Info.Fan}";
            }

            if (Condition)
            {
                Condition.Init(Info.Condition, ConditionAdd);
            }
        }

        /// <summary>
        /// Each ExpSlot prefab must carry an ExpColorSetter, or GetComponent returns null here.
        /// </summary>
        public void Init(Athlete athlete, TeamType team)
        {
            Init(athlete);
            foreach (var item in ExpSlots)
            {
                var color = item.GetComponent<ExpColorSetter>();
                color.Init(team, athlete, null);
            }
        }

        /// <summary>
        /// Recolours the existing experience slots for a team without rebuilding the card.
        /// </summary>
        public void InitExpSlots(Athlete athlete, TeamType team)
        {
            foreach (var item in ExpSlots)
            {
                var color = item.GetComponent<ExpColorSetter>();
                color.Init(team, athlete, null);
            }
        }

        /// <summary>
        /// Does nothing before Init. The totals are the passed bonuses plus each property's
        /// GetAttack/GetDefence for the same data. A stat counts as changed if any part is nonzero,
        /// so attackAdd 2 and a property giving -2 show the base value but still in the "Property"
        /// colour.
        /// </summary>
        public void AdjustStat(PropertyCheckData data, int attackAdd, int defenceAdd)
        {
            if (Info == null)
            {
                return;
            }

            foreach (var item in PropertySlots)
            {
                item.GetComponent<MemberPropertySlot>().UpdateApply(data);
            }

            AttackAddValue = attackAdd;
            DefenceAddValue = defenceAdd;
            ConditionAdd = data.Condition;
            AttackChanged = attackAdd != 0;
            DefenceChanged = defenceAdd != 0;
            foreach (var item in Info.Properties)
            {
                var atk = item.GetAttack(data);
                var def = item.GetDefence(data);
                AttackAddValue += atk;
                DefenceAddValue += def;
                AttackChanged = AttackChanged || atk != 0;
                DefenceChanged = DefenceChanged || def != 0;
            }
            RenderStat();
        }

        /// <summary>
        /// Highlights the slot whose experience name equals champ and clears the rest, then sets
        /// the experience bonus to that champion's experience plus the bonus and redraws both
        /// stats.
        /// </summary>
        public void SelectChamp(string champ, int bonus)
        {
            var exps = Info.GetExps();
            for (int i = 0; i < exps.Count; i++)
            {
                if (exps[i].Name == champ)
                {
                    ExpSlots[i].GetComponent<ExpColorSetter>().Select(champ);
                }
                else
                {
                    ExpSlots[i].GetComponent<ExpColorSetter>().Select(null);
                }
            }
            ExpValue = Info.GetExp(champ) + bonus;
            RenderStat();
        }
    }
}
