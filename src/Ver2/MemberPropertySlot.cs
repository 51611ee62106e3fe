/*
 * Shows one athlete property by its name key. When an Applyed marker is assigned, it toggles that
 * marker by whether the property applies to the given check data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class MemberPropertySlot : MonoBehaviour
    {
        public I18nLabel Label;
        public GameObject Applyed;

        [NonSerialized]
        AthleteProperty Prop;

        public virtual void Init(AthleteProperty property)
        {
            Prop = property;
            Label.text = "athlete.property." + property.Name + ".name";
        }

        public void UpdateApply(PropertyCheckData data)
        {
            // Rows without a marker ignore the update.
            if (!Applyed) return;
            Applyed.SetActive(Prop.IsApplyed(data));
        }
    }
}
