/*
 * Turns a condition score into a sprite, colour or localisation key using the same five bands: 30
 * and up, 10 to 29, -10 to 9, -30 to -11, and below -30. These bands map to indices 4 down to 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;


[CreateAssetMenu(fileName = "ConditionConfig", menuName = "Config/ConditionConfig")]
public class ConditionConfig : ScriptableObject
{
    public List<Sprite> Sprites;
    public List<Sprite> AddSprites;
    public List<Color> Colors;

    /// <summary>
    /// A nonzero add shifts the score and switches to AddSprites; for example, condition 5 with add
    /// 8 gives 13 and AddSprites[3]. Each list needs at least five entries.
    /// </summary>
    public Sprite GetConditionSprite(int condition, int add = 0)
    {
        var value = condition + add;
        var list = add == 0 ? Sprites : AddSprites;
        if (value >= 30) return list[4];
        if (value >= 10) return list[3];
        if (value >= -10) return list[2];
        if (value >= -30) return list[1];
        return list[0];
    }
    public Color GetConditionColor(int condition)
    {
        if (condition >= 30) return Colors[4];
        if (condition >= 10) return Colors[3];
        if (condition >= -10) return Colors[2];
        if (condition >= -30) return Colors[1];
        return Colors[0];
    }

    public string GetConditionKey(int condition)
    {
        if (condition >= 30) return "athlete.stat.condition.best";
        if (condition >= 10) return "athlete.stat.condition.good";
        if (condition >= -10) return "athlete.stat.condition.normal";
        if (condition >= -30) return "athlete.stat.condition.bad";
        return "athlete.stat.condition.worst";
    }
}
