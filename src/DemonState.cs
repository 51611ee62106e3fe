/// <summary>
/// A buff that never ends by itself. On start it saves the champion's BaseAttack and puts
/// BuffedAttack in its place in the action list. On end it puts the saved attack back. Targets that
/// are not champions get only the stat buff. The slot is found by Name, so BuffedAttack must keep
/// the name BaseAttack for OnEnd to find it.
/// </summary>
public class DemonState : AddStatState {
    private ActionPlayer BaseAttack;
    private ActionPlayer BuffedAttack;

    public override bool IsEnd => false;
    public DemonState(Game game, Targetable caster, ActionPlayer attack, StatBuff buff, string name) : base(game, caster, -1, false, buff, name, null) {
        BuffedAttack = attack;
    }
    
    public override void OnStart(Targetable t)
    {
        base.OnStart(t);
        if (!(t is IChampionable ic)) {
            return;
        }
        BaseAttack = ic.AsChampion.Actions.Find(a => a.Name == "BaseAttack");
        int index = ic.AsChampion.Actions.FindIndex(a => a.Name == "BaseAttack");
        ic.AsChampion.Actions[index] = BuffedAttack;
    }

    public override void OnEnd(Targetable t)
    {
        base.OnEnd(t);
        if (!(t is IChampionable ic)) {
            return;
        }
        int index = ic.AsChampion.Actions.FindIndex(a => a.Name == "BaseAttack");
        ic.AsChampion.Actions[index] = BaseAttack;
    }
}
