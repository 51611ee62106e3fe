/// <summary>
/// Drives the vampire through its modes. A coffin is spawned at start and on each respawn. In the
/// coffin the vampire is ignored and heals every Period frames, at 1/8 rate if the coffin was hit
/// within the last second. At full HP or with Deathless, the coffin opens, and after 8 frames the
/// vampire flies as a bat toward the farthest living enemy, becoming Normal on arrival. In Normal
/// or Bat mode, below 40% HP without Deathless, it flies back into the coffin. Each attack raises
/// BleedCount, and at 13 the ultimate fires and UltAttack replaces BaseAttack. Actions are blocked
/// outside Normal, and the state runs even while the vampire is dead.
/// </summary>
public class VampireState : AddStatState {
    public Champion Vampire;
    private Coffin Coffin;

    private Mode NowMode = Mode.InCoffin;
    private HealEffect Heal;
    private ActionPlayer UltAttack;
    private int Period;
    private int ReadyTime;
    private int BleedCount;
    public int BatMoveSpeed;

    public override bool IsEnd => false;
    public override bool BlockAct => NowMode != Mode.Normal;
    public override bool RunOnDead => true;
    public bool IsInCoffin => NowMode == Mode.InCoffin;

    public VampireState(Champion vampire, ActionPlayer ultAttack, int batMoveSpeed, HealEffect heal, int period) : base(vampire.Game, vampire, 99999999, true, null, "", null) {
        Vampire = vampire;
        Heal = heal;
        Period = period;
        Buff = new StatBuff();
        BatMoveSpeed = batMoveSpeed;
        UltAttack = ultAttack;
    }

    public override void OnStart(Targetable t) {
        CreateCoffin();
    }

    #region 상태 
    enum Mode {
        InCoffin,
        Normal,
        Bat,
        BatReady,
        Return,
    }
    #endregion

    public override void Run(Targetable t) {
        if (BleedCount >= 13) {
            int index = Vampire.Actions.FindIndex(a => a.Name == "BaseAttack");
            Vampire.Actions[index] = UltAttack;
        }

        Vampire.Ignored = NowMode == Mode.InCoffin;

        if (Vampire.RespawnFrame) {
            CreateCoffin();
            return;
        }
        if (Vampire.IsDead) return;

        if (Vampire.Game.Frame == 0) return;

        if (NowMode == Mode.InCoffin) {
            if (Vampire.Hp == Vampire.MaxHp || Vampire.FindState<DeathlessState>() != null) {
                Vampire.Game.AddEvent(new FlagEvent(Coffin.Name, Vampire.Game.Frame, "Heal", false));
                Vampire.Game.AddEvent(new TriggerEvent(Coffin.Name, Vampire.Game.Frame, "Open"));

                NowMode = Mode.BatReady;
                ReadyTime = 8;
            } else {
                float rate = 1;
                if (Vampire.Game.Frame - Coffin.LastAttackedTime <= Vampire.Game.Config.Setting.FramePerSecond) rate = 0.125f;
                if (Vampire.Game.Frame % Period == 0) Heal.Apply(new ActionTarget(Vampire) { Coef = rate }, new ActionTarget(Vampire));
            }
        } else if (NowMode == Mode.BatReady) {
            if (ReadyTime == 0) {
                var targets = Vampire.Game.GetAllLiveEntity<Targetable>(e => e.Team != Vampire.Team && !e.IsDead);
                if (targets.Count == 0) return;
                NowMode = Mode.Bat;
                Targetable target = targets.MaxBy(e => e.Distance(Vampire));

                Vampire.Game.AddEvent(new SetActiveEvent(Vampire.Name, Vampire.Game.Frame, true));
                Vampire.AddState(new BatMoveState(Vampire, target, () => {
                    NowMode = Mode.Normal;
                }));
            } else ReadyTime--;
        } else if (NowMode == Mode.Normal || NowMode == Mode.Bat) {
            if (Vampire.MaxHp * 0.4f > Vampire.Hp && Vampire.FindState<DeathlessState>() == null) {
                Vampire.RemoveState<BatMoveState>();
                NowMode = Mode.Return;
                Vampire.AddState(new BatMoveState(Vampire, Coffin, () => {
                    NowMode = Mode.InCoffin;
                    Vampire.Game.AddEvent(new SetActiveEvent(Vampire.Name, Vampire.Game.Frame, false));
                    Vampire.Game.AddEvent(new TriggerEvent(Coffin.Name, Vampire.Game.Frame, "Close"));
                    Vampire.Game.AddEvent(new FlagEvent(Coffin.Name, Vampire.Game.Frame, "Heal", true));
                }));
            }
        }
    }

    private void CreateCoffin() {
        Coffin = new Coffin(Vampire);
        Vampire.Game.AddEntity(Coffin);
        NowMode = Mode.InCoffin;
        Vampire.Game.AddEvent(new SetActiveEvent(Vampire.Name, Vampire.Game.Frame, false));

        Game.AddEvent(new BleedCountEvent(Coffin.Name, Game.Frame, BleedCount));
        if (BleedCount == 13) Game.AddEvent(new ActionEvent(Coffin.Name, Game.Frame, -1, -1, "Ult", "", Coffin.Position));
    }

    public override void OnAttack(Targetable attacker, Targetable attacked) {
        BleedCount++;
        Game.AddEvent(new EffectEvent(Coffin.Name, Game.Frame, "CoffinDrain", -1, attacker.Position));

        Game.AddEvent(new BleedCountEvent(Vampire.Name, Game.Frame, BleedCount));
        Game.AddEvent(new BleedCountEvent(Coffin.Name, Game.Frame, BleedCount));
        if (BleedCount == 13) {
            Game.AddEvent(new UltApplyEvent(Vampire.Name, Game.Frame));
            Game.AddEvent(new ActionEvent(Vampire.Name, Game.Frame, -1, -1, "Ult", "", Vampire.Position));
            Game.AddEvent(new ActionEvent(Coffin.Name, Game.Frame, -1, -1, "Ult", "", Coffin.Position));
        }
    }
}
