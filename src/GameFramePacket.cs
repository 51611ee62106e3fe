/*
 * Carries one GameFrameData frame together with its integer Index.
 */
using System;

[Serializable]
public class GameFramePacket : TFMPacket
{
    public GameFrameData Frame;
    public int Index;
}
