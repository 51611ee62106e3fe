/*
 * One result row: the background shows whether the property kind changed, and the labels show the
 * new property's name and description keys, or the empty-slot keys.
 */
using UnityEngine;
using UnityEngine.UI;

using Syvovan;
using Syvovan.UI;

public class MentalProgressResult : MonoBehaviour
{
    public GameObject NormalBG;
    public GameObject ChangeBG;

    public I18nLabel Title;
    public I18nLabel Desc;

    /// <summary>
    /// Null counts as an empty slot, so null compared with AthleteNullProperty reads as unchanged.
    /// </summary>
    public void Init(AthleteProperty pre, AthleteProperty after)
    {
        if (pre == null)
        {
            pre = new AthleteNullProperty();
        }
        if (after == null)
        {
            after = new AthleteNullProperty();
        }

        NormalBG.SetActive(pre.GetType() == after.GetType());
        ChangeBG.SetActive(pre.GetType() != after.GetType());

        if (after is AthleteNullProperty)
        {
            Title.text =  ("weekly.property.null");
            Desc.text = "weekly.property.null_desc";
            return;
        }

        Title.text = "athlete.property." + after.Name + ".name";
        Desc.text = "athlete.property." + after.Name + ".desc";
        
    }
}
