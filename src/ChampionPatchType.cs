/// <summary>
/// Champion patch modes: classic, random, random evenly, plus Total.
/// </summary>
public enum ChampionPatchType {
    Classic,
    Random,
    RandomEvenly,
    Total,
}
