/*
 * Saved record of one gold value and four material values, all starting at zero.
 */
using System;

[Serializable]
public class KeepData : Savable
{
    public int LastGetGold = 0;
    public int[] LastGetMaterials = new int[4];
}
