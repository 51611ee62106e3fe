/*
 * Serializable TFMPacket subclass whose only payload is one integer ID.
 */
using System;

[Serializable]
public class CheckNewChampPacket : TFMPacket
{
    public int ID;
}
