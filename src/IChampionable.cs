/// <summary>
/// Lets a type hand back a Champion form of itself through AsChampion.
/// </summary>
internal interface IChampionable {
    Champion AsChampion { get; }
}
