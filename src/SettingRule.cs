/// <summary>
/// Event-match rule for a fast game: half the length and half the respawn time.
/// </summary>
public class SettingRule : GameRule
{
    public override int GameLength(GameSetting setting) => setting.GameLength / 2;
    public override int RespawnTime(GameSetting setting) => setting.RespawnTime / 2;
}
