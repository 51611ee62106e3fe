/*
 * Carries a news ID and the integer list chosen as FirstTeam.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class RosterConfirmPacket : TFMPacket
{
    public int NewsID;
    public List<int> FirstTeam;
}
