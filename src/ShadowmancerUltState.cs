/// <summary>
/// An ultimate that spreads from the caster to every teammate except those with ID "Ghost". Each
/// copy has 0 magic per stack, and every holder gets special death and respawn effects. Each
/// respawn of any holder adds a stack to the caster's own state. Run sets magic to Stack times
/// MagicPerStack, so only the caster's buff grows. Copies keep the original caster, so they do not
/// spread again. When the caster dies, the whole team loses the state unless its link is
/// NotUltLink. Holders must be Champions.
/// </summary>
public class ShadowmancerUltState : AddStatState {
    private readonly Champion ChampionCaster;

    public int MagicPerStack;
    private int Stack;

    public override bool IsEnd => false;

    public ShadowmancerUltState(Game game, Champion caster, int magicPerStack) : base(game, caster, 0, true, new StatBuff(), null, null) {
        ChampionCaster = caster;
        MagicPerStack = magicPerStack;
    }

    public override void OnStart(Targetable c) {
        (c as Champion).DeathEffect = "ShadowmancerDeath";
        (c as Champion).RespawnEffect = "ShadowmancerRespawn";

        if (c != Caster) return;
        foreach (var ci in Game.FindChampions(ci => ci.Team == Caster.Team && ci != Caster && ci.ID != "Ghost")) {
            ci.AddState(new ShadowmancerUltState(Game, ChampionCaster, 0));
        }
    }

    public override void Run(Targetable c) {
        Buff = new StatBuff { Magic = Stack * MagicPerStack };
    }

    public override void OnRespawn(Targetable c) {
        Caster.FindState<ShadowmancerUltState>().Stack++;
    }

    public override void OnEnd(Targetable c) {
        (c as Champion).DeathEffect = null;
        (c as Champion).RespawnEffect = null;
    }

    public override void OnDeath(Actionable killer, Targetable c) {
        // The caster's death clears the state from the whole team unless the link state is
        // NotUltLink (a split copy).
        if (ChampionCaster.LinkState == LinkType.NotUltLink || c != Caster) return;
        foreach (var ci in Game.FindChampions(ci => ci.Team == Caster.Team)) {
            ci.RemoveState<ShadowmancerUltState>();
        }
    }
}
