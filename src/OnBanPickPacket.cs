/*
 * Carries a team number and a champion ID string for ban-pick.
 */
using System;

[Serializable]
public class OnBanPickPacket : TFMPacket
{
    public int Team;
    public string ChampionID;
}
