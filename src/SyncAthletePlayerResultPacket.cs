/*
 * Wraps one SyncPlayerResultData, whose ID selects the athlete being updated.
 */
using System;

[Serializable]
public class SyncAthletePlayerResultPacket : TFMPacket
{
    public SyncPlayerResultData Data;
}
