/*
 * Picks a sky picture and its cloud set by the hour of the stored day, then runs the base cloud
 * generator with them.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SkySetting
{
    public Sprite Sky;
    public List<Sprite> Clouds;
}

public class SkyGenerator : CloudGenerator
{
    public List<SkySetting> Skys;
    public SpriteRenderer Sky;

    protected override void Start()
    {
        var today = Store.Global.Get<TodayData>(0);
        int ind = 0;
        // Hours up to 15 use entry 0, above 15 up to 18 entry 1, later entry 2, so Skys needs at
        // least three entries.
        if (today.Hour > 15 && today.Hour <= 18)
            ind = 1;
        else if (today.Hour > 18)
            ind = 2;
        Sky.sprite = Skys[ind].Sky;
        CloudImages = Skys[ind].Clouds;
        // The cloud list is set before base.Start so the base generator uses the chosen clouds.
        base.Start();
    }
}
