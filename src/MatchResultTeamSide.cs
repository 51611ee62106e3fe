/*
 * Fills one team's half of a match result: logo and background logo, name, and two grids of
 * portrait slots for picks and bans. Each champion name is resolved to the sprite of its view
 * prefab in Config.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

public class MatchResultTeamSide : MonoBehaviour
{
    public Config Config;
    public Image Logo;
    public Image BackLogo;
    public Text Name;
    public GridContainer Picks;
    public GridContainer Bans;
    public GameObject PickbanSlotPrefab;
    public Color FocusColor;

    public void Init(TeamInfo team, List<string> ban, List<string> pick, bool isFocus)
    {
        Logo.sprite = team.Logo;
        BackLogo.sprite = team.Logo;
        Name.text = team.Name;
        // Name.color changes only when the side is focused; otherwise it keeps whatever color it
        // already had.
        if (isFocus)
        {
            Name.color = FocusColor;
        }

        // Both grids are cleared first, so calling Init again replaces the slots instead of adding
        // to them.
        Picks.Clear();
        Bans.Clear();

        // Every name is turned into a sprite before any slot is made, so each name needs view info
        // whose prefab has a SpriteRenderer.
        var oBan = ban.Select(b => Config.GetEntityViewInfo(b).ViewPrefab.GetComponent<SpriteRenderer>().sprite).ToList();
        var oPick = pick.Select(p => Config.GetEntityViewInfo(p).ViewPrefab.GetComponent<SpriteRenderer>().sprite).ToList();

        foreach (var p in oPick)
        {
            // Each slot is built from the shared prefab, and its MatchResultPickban gets the
            // sprite passed as data; slots follow the order of the input lists.
            Picks.Add(PickbanSlotPrefab, (GameObject obj, Sprite data) =>
            {
                obj.GetComponent<MatchResultPickban>().Init(data);
            }, p);
        }

        foreach (var b in oBan)
        {
            Bans.Add(PickbanSlotPrefab, (GameObject obj, Sprite data) =>
            {
                obj.GetComponent<MatchResultPickban>().Init(data);
            }, b);
        }

        // Only the ban grid is refitted after filling.
        Bans.FitBest();
    }
}
