/*
 * Carries a team number and the Strategy to set for it.
 */
using System;

[Serializable]
public class SetStrategyPacket : TFMPacket
{
    public int Team;
    public Strategy Strategy;
}
