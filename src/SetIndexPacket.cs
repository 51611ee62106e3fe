/*
 * Carries a single integer Index.
 */
using System;

[Serializable]
public class SetIndexPacket : TFMPacket
{
    public int Index;

}
