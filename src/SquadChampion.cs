/*
 * Shows a champion's portrait and name key, and passes the athlete's experience with that champion
 * to the Exp label as its value parameter.
 */
using UnityEngine;
using UnityEngine.UI;

public class SquadChampion : MonoBehaviour
{
    public Config Config;
    public Image Face;
    public I18nLabel Name;
    public I18nLabel Exp;

    public void Init(Athlete info, string name)
    {
        EntityViewInfo entity = Config.GetEntityViewInfo(name);
        Face.sprite = entity.ViewPrefab.GetComponent<SpriteRenderer>().sprite;
        Name.text = "champion." + name.ToEnLower();
        Exp.SetBuildParam(new() { { "value", info.GetExp(name).ToString() } });
    }
}
