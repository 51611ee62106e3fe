/*
 * Serializable TFMPacket subclass pairing an integer ID with a name string.
 */
using System;

[Serializable]
public class ChangeNamePacket : TFMPacket
{
    public int ID;
    public string Name;
}
