/*
 * Carries the From and To values of a requested athlete swap.
 */
using System;

[Serializable]
public class RequestAthleteSwapPacket : TFMPacket
{
    public int From;
    public int To;
}
