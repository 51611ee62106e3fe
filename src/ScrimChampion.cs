/*
 * Shows one champion's portrait, name key and level, and stores ChampKey so
 * ScrimAthleteInfo.SetChampion can find this slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrimChampion : MonoBehaviour
{
    public Config Config;
    public Image Face;
    public I18nLabel Name;
    public Text Level;
    public string ChampKey;

    public void Init(string name, int level)
    {
        ChampKey = name;
        Face.sprite = Config.GetEntityViewInfo(name).ViewPrefab.GetComponent<SpriteRenderer>().sprite;
        Name.text = "champion." + name.ToEnLower();
        Level.text = level.ToString();
    }
}
