/*
 * Carries an athlete ID and one StatPoint appended to its StatHistory.
 */
using System;

[Serializable]
public class SyncStatHistoryPacket : TFMPacket
{
    public int ID;
    public StatPoint History;
}
