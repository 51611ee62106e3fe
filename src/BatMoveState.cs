/*
 * Moves the vampire in a straight line toward a goal entity, one step per frame, while adding 2
 * move speed and NoTarget. When it comes within 20 units of the goal it marks itself done. The end
 * callback runs only in that case, and VampireState uses it to switch modes.
 */
using UnityEngine;

public class BatMoveState : AddStatState {
    private bool IsDone;
    private Entity Goal;
    private OnEndFunc End;
    private Champion Vampire;

    public override bool BlockAct => false;
    public override bool IsEnd => IsDone;

    public BatMoveState(Champion vampire, Entity goal, OnEndFunc onEnd) : base(vampire.Game, vampire, 999999, false, new StatBuff() {
        MoveSpeed = 2,
        NoTarget = true
    }, "", null) {
        Vampire = vampire;
        Goal = goal;
        End = onEnd;
    }

    public override void OnStart(Targetable c) {
        base.OnStart(c);
        Game.AddEvent(new FlagEvent(Vampire.Name, Game.Frame, "SpecialRun", true));
    }

    public override void Run(Targetable c) {
        // VampireState is left out of this check because it blocks actions in every mode except
        // Normal. Without that, the bat could never move.
        var blockActState = Vampire.FindAllState<State>(s => !(s is VampireState) && s.BlockAct);
        if (!Vampire.CanMove || blockActState.Count > 0) return;
        Vector2Int pos = Vampire.Position;
        int speed = Vampire.FindState<VampireState>().BatMoveSpeed;
        // Example: BatMoveSpeed 10, MoveSpeed 2 and MoveSpeedMult 50 give 12 * 150 / 100 = 18. The
        // result is floored at 1.
        speed = Mathf.Max(1, (speed + Vampire.MoveSpeed) * (100 + Vampire.MoveSpeedMult) / 100);


        // The value 400 is a squared distance, so arrival means within 20 units.
        if (Vector2IntExt.DistanceSq(pos, Goal.Position) <= 400) {
            IsDone = true;
            return;
        }

        Vector2Int d1 = Goal.Position - pos;
        Vector2 d2 = new Vector2(d1.x, d1.y);
        d2.Normalize();
        c.Position = new Vector2Int(
            (int) (c.Position.x + d2.x * speed),
            (int) (c.Position.y + d2.y * speed)
        );
        Vampire.Game.AddEvent(new MoveEvent(c.Name, Game.Frame, c.Position, true));
    }

    public override void OnEnd(Targetable c) {
        base.OnEnd(c);

        Game.AddEvent(new FlagEvent(Vampire.Name, Game.Frame, "SpecialRun", false));
        // If the state ends before arriving, IsDone is still false and the callback is skipped.
        if (IsEnd) End.Invoke();
    }

    public delegate void OnEndFunc();
}
