/*
 * Carries a schedule ID and the final scores and kills of both sides.
 */
using System;

[Serializable]
public class SyncMatchScheduleResultPacket : TFMPacket
{
    public int ID;
    public int BlueScore;
    public int RedScore;
    public int BlueKill;
    public int RedKill;
}
