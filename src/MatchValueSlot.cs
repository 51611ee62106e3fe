/*
 * Shows a champion's face and a number in the given colour in one slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchValueSlot : MonoBehaviour
{
    public Config Config;
    public Image Face;
    public Text Value;

    public void Init(string champ, float value, Color c)
    {
        Face.sprite = Config.GetEntityViewInfo(champ).ViewPrefab.GetComponent<SpriteRenderer>().sprite;
        Value.text = value.ToString();
        Value.color = c;
    }
}
