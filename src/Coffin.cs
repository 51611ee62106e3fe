/// <summary>
/// The vampire's coffin. While the vampire rests inside, the coffin is what enemies can hit: the
/// blows land on the vampire and slow its healing. It goes when the vampire dies.
/// </summary>
public class Coffin : Targetable
{
    private readonly Champion Vampire;
    public int LastAttackedTime = -99999;

    public override string ID => "Coffin";
    public override string ViewName => Vampire.ViewName;

    private bool IsInCoffin => !Vampire.IsDead && (Vampire.FindState<VampireState>()?.IsInCoffin ?? false);

    public override bool CanTarget => IsInCoffin;
    public override bool CanAllyTarget => false;
    public override bool CanDispel => false;
    public override int Hp { get => Vampire.Hp; set => Vampire.Hp = value; }
    public override int MaxHp => Vampire.MaxHp;
    public override int Defence => Vampire.Defence;

    public Coffin(Champion vampire) : base(vampire.Game, vampire.Team)
    {
        Vampire = vampire;
        Position = vampire.Position;
        Radius = vampire.Radius;
        Game.AddEvent(new TargetableSpawnEvent(Name, Game.Frame, Position, null, MaxHp, false, LinkType.None));
    }

    public override int ApplyDamage(Actionable user, int value, bool ignoreDefence)
    {
        if (!IsInCoffin) return 0;
        LastAttackedTime = Game.Frame;
        return Vampire.ApplyDamage(user, value, ignoreDefence);
    }

    public override void Run()
    {
        base.Run();
        if (Vampire.IsDead) Game.RemoveEntity(this);
    }
}
