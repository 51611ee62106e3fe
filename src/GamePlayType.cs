/// <summary>
/// Ways a game can be played out: Simulation, Random, Win, Lose, Auto or Stat.
/// </summary>
public enum GamePlayType {
    Simulation,
    Random,
    Win,
    Lose,
    Auto,
    Stat
}
