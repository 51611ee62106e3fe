/*
 * Carries one whole StoreData object in a single packet.
 */
using System;

[Serializable]
public class StoreSyncPacket : TFMPacket
{
    public StoreData Data;

}
