/*
 * Carries a competition ID and the list that replaces its MatchResults.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SyncMatchResultPacket : TFMPacket
{
    public int ID;
    public List<MatchResult> Result;
}
