/*
 * Maps each champion category to a plain icon and a bonus icon set in the inspector; Get and
 * GetBonus pick from the two sets using the same category checks.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;


[CreateAssetMenu(fileName = "CategorySpriteConfig", menuName = "UIConfig/CategorySpriteConfig")]
public class CategorySpriteConfig : ScriptableObject
{
    public Sprite Melee;
    public Sprite Ranger;
    public Sprite Assassin;
    public Sprite Priest;
    public Sprite Magician;

    public Sprite MeleeBonus;
    public Sprite RangerBonus;
    public Sprite AssassinBonus;
    public Sprite PriestBonus;
    public Sprite MagicianBonus;

    /// <summary>
    /// ChampionCategory.Magic maps to the Magician field, and any category outside the five listed,
    /// such as Total, yields null.
    /// </summary>
    public Sprite Get(ChampionCategory category)
    {
        if (category == ChampionCategory.Assassin) return Assassin;
        if (category == ChampionCategory.Melee) return Melee;
        if (category == ChampionCategory.Ranger) return Ranger;
        if (category == ChampionCategory.Priest) return Priest;
        if (category == ChampionCategory.Magic) return Magician;
        return null;
    }

    /// <summary>
    /// Same mapping as Get, but over the bonus sprites, and it also returns null for unmatched
    /// categories.
    /// </summary>
    public Sprite GetBonus(ChampionCategory category)
    {
        if (category == ChampionCategory.Assassin) return AssassinBonus;
        if (category == ChampionCategory.Melee) return MeleeBonus;
        if (category == ChampionCategory.Ranger) return RangerBonus;
        if (category == ChampionCategory.Priest) return PriestBonus;
        if (category == ChampionCategory.Magic) return MagicianBonus;
        return null;
    }
}
