/*
 * Serializable packets for the draft exchange: start info, countdown, select state, commands,
 * ready flags and the final result. Command packets carry no team field, because the handlers take
 * the team from the sender's player index.
 */
using System.Collections.Generic;

[System.Serializable]
public class DraftStartPacket : TFMPacket
{
  public string BlueSteamID;
  public CustomLogoData BlueTeamLogo;
  public string BlueTeamName;
  public string RedSteamID;
  public CustomLogoData RedTeamLogo;
  public string RedTeamName;
}
[System.Serializable]
public class DraftRemainTimePacket : TFMPacket
{
  public int Time;
}

[System.Serializable]
public class DraftSelectStatePacket : TFMPacket
{
  /// <summary>
  /// The receiver's own picks in order; the opponent's picks travel only as EnemySelectCount.
  /// </summary>
  public List<int> Selected;
  public int EnemySelectCount;
}

[System.Serializable]
public class DraftSelectPacket : TFMPacket
{
  // ID는 패킷을 보낸 사람이 속해있는 팀 정보로 확인
  public int AthleteID;
}

[System.Serializable]
public class DraftReadyPacket : TFMPacket
{
}
[System.Serializable]
public class DraftRollbackPacket : TFMPacket
{
}
[System.Serializable]
public class DraftInitPacket : TFMPacket
{
}
[System.Serializable]
public class DraftReadyStatePacket : TFMPacket
{
  public bool BlueReady;
  public bool RedReady;
}

[System.Serializable]
public class DraftResultPacket : TFMPacket
{
  /// <summary>
  /// Raw pick lists used to replay clashes; the result lists hold the final split.
  /// </summary>
  public List<int> BlueSelect;
  public List<int> RedSelect;

  public List<int> BlueResult;
  public List<int> RedResult;
}
