/*
 * Carries one GameStat object, which is added to the global store.
 */
using System;

[Serializable]
public class SyncGameStatPacket : TFMPacket
{
    public GameStat Stat;
}
