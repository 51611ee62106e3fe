/// <summary>
/// IGameEvent starts against a Game; its athlete variant also carries a settable Target.
/// </summary>
public interface IGameEvent
{
    void OnStart(Game game);
}

public interface IAthleteTargetGameEvent : IGameEvent {
    Athlete Target { get; set; }
}
