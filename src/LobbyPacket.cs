/*
 * Serializable packets for the lobby: league scene end, player count, the ready set, chat, and the
 * waiting-room avatar position and moving state, plus a packet to clear the waiting room. Request
 * packets carry only the sender's data, and the response packets add an ID or a player index.
 */
using System.Collections.Generic;

[System.Serializable]
public class EndLeagueScenePacket : TFMPacket
{
  public MultiLeagueState State;
}

[System.Serializable]
public class PlayerCountPacket : TFMPacket
{
  public int PlayerCount;
}

[System.Serializable]
public class ReadyStatePacket : TFMPacket
{
  public HashSet<int> Ready;
}

[System.Serializable]
public class ChatPacket : TFMPacket
{
  public string Text;
}

[System.Serializable]
public class ChatResponsePacket : TFMPacket
{
  public ChatData Data;
}

/// <summary>
/// Player index and text of one chat message, carried inside ChatResponsePacket.
/// </summary>
[System.Serializable]
public class ChatData
{
  public int PlayerIndex;
  public string Text;
}

[System.Serializable]
public class WaitingMovePacket : TFMPacket
{
  public float X;
  public float Y;
}

[System.Serializable]
public class WaitingMoveResponsePacket : TFMPacket
{
  public float ID;
  public float X;
  public float Y;
}

[System.Serializable]
public class WaitingMoveStatePacket : TFMPacket
{
  public bool IsMove;
}

[System.Serializable]
public class WaitingMoveStateResponsePacket : TFMPacket
{
  public float ID;
  public bool IsMove;
}

[System.Serializable]
public class WaitingEnterPacket : TFMPacket
{
  public int ID;
  public float X;
  public float Y;
}

[System.Serializable]
public class ClearWaitingPacket : TFMPacket
{
}
