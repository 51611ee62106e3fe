using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an athlete's condition band: the icon (the "add" icons while a change is previewed) and,
/// when present, the band's name in its colour.
/// </summary>
public class ConditionLabel : MonoBehaviour
{
    public ConditionConfig Config;
    public Image Icon;
    public I18nLabel Label;

    public void Init(int condition)
    {
        Init(condition, 0);
    }

    public void Init(int condition, int add)
    {
        Icon.sprite = Config.GetConditionSprite(condition, add);
        if (Label)
        {
            Label.text = Config.GetConditionKey(condition + add);
            Label.color = Config.GetConditionColor(condition + add);
        }
    }
}
