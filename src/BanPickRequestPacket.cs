/*
 * Serializable TFMPacket subclass carrying a champion ID string and an integer step.
 */
using System;

[Serializable]
public class BanPickRequestPacket : TFMPacket
{
    public string ChampionID;
    public int Step;
}
