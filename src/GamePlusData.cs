using System;

/// <summary>
/// New Game+ (and multiplayer) options; a career without it is a plain first career.
/// </summary>
[Serializable]
public class GamePlusData : Savable
{
    public ChampionPatchType Champion = ChampionPatchType.Classic;
    public GameDifficulty Difficulty = GameDifficulty.Normal;
    public PatchIntensity Intensity = PatchIntensity.Normal;
    public PatchTerm Term = PatchTerm.Normal;
    public int PlayerCount = 2;
    public int BanpickTime = 30;
}
