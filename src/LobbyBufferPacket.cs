/*
 * One chunk of a split message, plus whether it ends the message.
 */
using System;

[Serializable]
public class LobbyBufferPacket
{
    public byte[] Buffer;
    public bool IsDone;
}
