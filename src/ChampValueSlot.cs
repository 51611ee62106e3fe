/*
 * Shows a champion's face and its value with win rate; no games gives 0.00 %, and 3 wins to 1 loss
 * gives 75.00 %.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChampValueSlot : MonoBehaviour
{
    public Config Config;
    public Image Face;
    public Text Value;

    public void Init(string name, float value, int win, int lose)
    {
        Face.sprite = Config.GetEntityViewInfo(name).ViewPrefab.GetComponent<SpriteRenderer>().sprite;
        Value.text = string.Format("{0}, 승률: {1:0.00} %", value, (float)win / Mathf.Max(1, win + lose) * 100f);
    }
}
