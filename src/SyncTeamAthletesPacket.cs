/*
 * Carries a team's ID and its athlete IDs in roster order, which TeamInfoSync uses to rebuild the
 * list.
 */
using System;
using System.Collections.Generic;
using TFM;

[Serializable]
public class SyncTeamAthletesPacket : TFMPacket
{
    public int ID;
    public List<int> Athletes;
}
