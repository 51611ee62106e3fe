/*
 * Serialized match settings: frame rate, game length, respawn time, field width, height and
 * radius, assist window, and each team's spawn area.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameSetting", menuName = "Config/GameSetting")]
public class GameSetting : ScriptableObject
{
    public int FramePerSecond;
    public int GameLength;
    public int RespawnTime;
    public int Width;
    public int Height;
    public int Radius;
    public int AssistFrame;
    public SpawnRect BlueSpawn;
    public SpawnRect RedSpawn;
}
