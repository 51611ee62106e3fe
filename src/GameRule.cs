/*
 * Default match rules, each passing through or reading settings; Game consults it, and equal
 * scores count as a draw, extending play.
 */
using UnityEngine;

public class GameRule
{
    public virtual PatchData UpdatePatch(GameConfig config, PatchData normal) => normal;
    public virtual int GameLength(GameSetting setting) => setting.GameLength;
    public virtual int RespawnTime(GameSetting setting) => setting.RespawnTime;
    public virtual AthleteMatch UpdateAthlete(AthleteMatch athlete) => athlete;
    public virtual bool IsDraw(Game game) => game.BlueScore == game.RedScore;
}
