/*
 * An aura that, every frame, gives each live teammate within Range a one-frame DamageShareState
 * linked to the holder. The share therefore lasts only while the aura keeps renewing it. The aura
 * ends after Duration unless it is permanent.
 */
using UnityEngine;

public class DamageShareApplyState : State {
    private int Range;
    private float Ratio;
    private float Reducing;
    private bool Permanent;
    private int Duration;
    private Game Game;

    private int StartFrame;

    public override bool IsPermanent => Permanent;
    public override bool IsEnd => !IsPermanent && Game.Frame >= StartFrame + Duration;

    public DamageShareApplyState(Game game, int range, float ratio, float reducing, bool permanent, int duration) {
        Range = range;
        Ratio = ratio;
        Reducing = reducing;
        Permanent = permanent;
        Duration = duration;
        Game = game;
        StartFrame = game.Frame;
    }

    public override void Run(Targetable c) {
        // Distance is compared with Range squared, so Range 10 admits a Distance of up to 100.
        foreach (var target in c.Game.GetAllLiveEntity<Targetable>((ant) => ant.Team == c.Team && !ant.IsDead && !(ant.Distance(c) > Range * Range))) {
            target.AddState(new DamageShareState(c, Ratio, Reducing, 1));
        }
    }
}
