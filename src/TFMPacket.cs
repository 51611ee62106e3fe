/*
 * Serializable packets with a player index; empty subclasses differ only by type.
 */
using System;
using Steamworks.Data;

[Serializable]
public class TFMPacket
{
    public int PlayerIndex;
}

[Serializable]
public class LobbyEnterPacket : TFMPacket
{
}

[Serializable]
public class StartGamePacket : TFMPacket
{
}

[Serializable]
public class TestRunPacket : TFMPacket
{
}
