/*
 * A suppression linking Self to Target. It blocks movement and actions, applies OnHit from Self to
 * Target every Period frames, and applies EndEffects when it finishes. It ends when Duration runs
 * out (never by time if Duration is negative) or when either side dies. Ending it also zeroes the
 * Duration of any suppression on Target, so the paired states end together.
 */
using System.Collections.Generic;

public class SuppressionState : State, ICCState {
    private int Duration;
    private readonly Targetable Self;
    private readonly Targetable Target;
    private readonly int StartFrame;
    private readonly Game Game;
    private readonly List<ActionEffect> OnHit;
    private readonly List<ActionEffect> EndEffects;
    private readonly int Period;
    private readonly string EffectType;
    private bool CanCancel;

    /// <summary>
    /// It counts as crowd control only when hits cannot cancel it.
    /// </summary>
    public bool IsCC => !IsCancelFromHit;
    public override bool BlockAct => true;
    public override bool BlockMove => true;
    public override bool IsCancelFromHit => CanCancel;
    public override bool IsEnd {
        get {
            // A negative Duration means no time limit. Duration 0, set by the partner's end, makes
            // it end on the next check.
            if (Duration >= 0 && Game.Frame >= StartFrame + Duration) return true;
            if (Self.IsDead) return true;
            return Target.IsDead;
        }
    }

    public SuppressionState(Targetable self, Targetable target, int duration, int period, List<ActionEffect> onHit, List<ActionEffect> endEffects, string effectType, bool canCancel) {
        Self = self;
        Target = target;
        Duration = duration;
        Game = self.Game;
        StartFrame = Game.Frame;
        Period = period;
        OnHit = onHit;
        EndEffects = endEffects;
        EffectType = effectType;
        CanCancel = canCancel;
    }

    public override void OnStart(Targetable c) {
        // Other suppressions are spared, so a paired state already on the holder survives.
        c.RemoveState(s => s is not SuppressionState && s.IsCancelFromHit);
    }

    public override void Run(Targetable c) {
        // It fires on the start frame as well. Period must not be zero.
        if ((Game.Frame - StartFrame) % Period == 0) {
            foreach (var effect in OnHit) {
                effect.Apply(new ActionTarget(Self, Target.Position), new ActionTarget(Target));
            }
        }
    }

    public override void OnEnd(Targetable c) {
        if (EffectType != "") Game.AddEvent(new EffectEndEvent(Self.Name, Game.Frame, EffectType));
        // Zeroing Duration ends Target's suppression on its next IsEnd check.
        SuppressionState selfState = Target.FindState<SuppressionState>();
        if (selfState != null) selfState.Duration = 0;
        foreach (var effect in EndEffects) {
            effect.Apply(new ActionTarget(Self, Target.Position), new ActionTarget(Target));
        }
    }
}
