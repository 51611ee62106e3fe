/*
 * Names the athlete whose Team OnRemoveAthletePacket clears.
 */
using System;

[Serializable]
public class RemoveAthletePacket : TFMPacket
{
    public int ID;
}
