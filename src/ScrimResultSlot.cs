/*
 * Row showing one champion's match stats. The MatchStat overload of Init fills it from a finished
 * match. The ChampionInfo overload binds it to an entity id with all stats at zero, after which
 * HandleEvent refreshes it from MatchStatEvents for that entity. Both overloads take the face
 * sprite from the champion's view prefab.
 */
using UnityEngine;
using UnityEngine.UI;

using Syvovan;
using Syvovan.UI;

public class ScrimResultSlot : MonoBehaviour
{
    public Config Config;

    public Image Face;

    public I18nLabel Name;

    public Text DealLabel;
    public Text TankLabel;
    public Text HealLabel;

    public Text KillLabel;
    public Text DeathLabel;
    public Text AssistLabel;

    int Deal;
    int Tank;
    int Heal;
    int Kill;
    int Death;
    int Assist;

    /// <summary>
    /// Entity id that HandleEvent matches against; it is set only by Init(ChampionInfo, int).
    /// </summary>
    int Entity;

    public void Init(MatchStat stat)
    {
        Face.sprite = Config.GetEntityViewInfo(stat.Champion).ViewPrefab.GetComponent<SpriteRenderer>().sprite;
        ChampionInfo info = Config.GetEntityInfo<ChampionInfo>(stat.Champion);
        // Ogre and Werewolf get their own face offsets, and every other champion uses (0, -6).
        if (info.Name == "Ogre")
        {
            Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(2, 4);
        }
        else if (info.Name == "Werewolf")
        {
            Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(4, 0);

        }
        else
        {
            Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -6);
        }

        Name.text = info.NameKey;

        // Dealing, tanking and healing are shown after integer division by 10; for example, 1234
        // dealing shows as 123.
        Deal = stat.Dealing / 10;
        Tank = stat.Tanking / 10;
        Heal = stat.Healing / 10;
        Kill = stat.Kill;
        Death = stat.Death;
        Assist = stat.Assist;
        UpdateUI();
    }

    public void Init(ChampionInfo champ, int id)
    {
        Entity = id;
        Face.sprite = Config.GetEntityViewInfo(champ.Name).ViewPrefab.GetComponent<SpriteRenderer>().sprite;
        if (champ.Name == "Ogre")
        {
            Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(2, 4);
        }
        else if (champ.Name == "Werewolf")
        {
            Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(4, 0);

        }
        else
        {
            Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -6);
        }

        Name.text = champ.NameKey;

        Deal = 0;
        Tank = 0;
        Heal = 0;
        Kill = 0;
        Death = 0;
        Assist = 0;
        UpdateUI();
    }

    public void HandleEvent(EntityEvent e)
    {
        // Events of any other type, or for any other entity, are ignored.
        if(e is MatchStatEvent stat && stat.Entity == Entity)
        {
            Deal = stat.Stat.Dealing / 10;
            Tank = stat.Stat.Tanking / 10;
            Heal = stat.Stat.Healing / 10;
            Kill = stat.Stat.Kill;
            Death = stat.Stat.Death;
            Assist = stat.Stat.Assist;
            UpdateUI();
        }
    }

    void UpdateUI()
    {
        KillLabel.text = Kill.ToString();
        DeathLabel.text = Death.ToString();
        AssistLabel.text = Assist.ToString();
        DealLabel.text = Deal.ToString();
        TankLabel.text = Tank.ToString();
        HealLabel.text = Heal.ToString();
    }
}
