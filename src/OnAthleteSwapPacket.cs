/*
 * Carries a team number and the From and To of a swap.
 */
using System;

[Serializable]
public class OnAthleteSwapPacket : TFMPacket
{
    public int Team;
    public int From;
    public int To;
}
