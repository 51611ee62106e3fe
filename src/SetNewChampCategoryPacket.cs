/*
 * Names an athlete and the ChampionCategory passed to its SetNewChampCategory.
 */
using System;

[Serializable]
public class SetNewChampCategoryPacket : TFMPacket
{
    public int ID;
    public ChampionCategory Category;
}
