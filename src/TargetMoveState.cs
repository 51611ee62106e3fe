/*
 * Dashes an actionable toward a living enemy, choosing again every frame. While dashing it is
 * untargetable and has bonus move speed, and its own actions are blocked. It ends within 20 units
 * of the chosen enemy, or when no enemy is alive. SpecialRun flag events mark the start and the
 * end of the dash.
 */
using UnityEngine;

public class TargetMoveState : AddStatState {
    private bool IsDone;
    private readonly Actionable Self;

    public override bool BlockAct => true;
    public override bool IsEnd => IsDone;

    public TargetMoveState(Actionable self, int moveSpeedBuff) : base(self.Game, self, 999999, false, new StatBuff() {
        NoTarget = true,
        MoveSpeed = moveSpeedBuff
    }, "", null) {
        Self = self;
    }

    public override void OnStart(Targetable c) {
        base.OnStart(c);
        Game.AddEvent(new FlagEvent(Self.Name, Game.Frame, "SpecialRun", true));

    }

    public override void Run(Targetable c) {
        // This state excludes itself because it blocks actions. Any other action-blocking state
        // pauses the dash.
        var blockActState = Self.FindAllState<State>(s => s != this && s.BlockAct);
        if (!Self.CanMove || blockActState.Count > 0) return;
        Vector2Int pos = Self.Position;
        // Base speed comes from the MoveEffect of the "Move" action, so the actor must have one.
        int speed = Self.Actions.Find(a => a.Name == "Move").Get<MoveEffect>().Speed;
        // Example: speed 8, MoveSpeed 4 and MoveSpeedMult 0 give 12.
        speed = Mathf.Max(1, (speed + Self.MoveSpeed) * (100 + Self.MoveSpeedMult) / 100);

        
        // The target is the enemy with the lowest DefencePoint from Hp and Defence, not the
        // nearest one.
        Targetable nearestTarget = Self.Enemies.FindAll(t => !t.IsDead).MinBy<Targetable, int>(t => Formula.DefencePoint(t.Hp, t.Defence));
        if (nearestTarget == null) {
            IsDone = true; 
            return;
        }

        // The value 400 is a squared distance, so arrival means within 20 units.
        if (Vector2IntExt.DistanceSq(pos, nearestTarget.Position) <= 400) {
            IsDone = true;
            return;
        }

        Vector2Int d1 = nearestTarget.Position - pos;
        Vector2 d2 = new Vector2(d1.x, d1.y);
        d2.Normalize();
        c.Position = new Vector2Int(
            (int) (c.Position.x + d2.x * speed),
            (int) (c.Position.y + d2.y * speed)
        );
        Self.Game.AddEvent(new MoveEvent(c.Name, Game.Frame, c.Position, true));
    }

    public override void OnEnd(Targetable c) {
        base.OnEnd(c);

        Game.AddEvent(new FlagEvent(Self.Name, Game.Frame, "SpecialRun", false));
    }
}
