/*
 * Names, by store ID, the athlete a team asks to remove.
 */
using System;

[Serializable]
public class AthleteFirePacket : TFMPacket
{
    public int ID;
}
