/*
 * Serializable TFMPacket subclass holding an integer ID, a data string and a boolean flag.
 */
using System;

[Serializable]
public class ChangeTrainingPointPacket : TFMPacket
{
    public int ID;
    public string Data;
    public bool IsPlus;
}
