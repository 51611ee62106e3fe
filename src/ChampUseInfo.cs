/// <summary>
/// Pairs a champion name with an integer count.
/// </summary>
internal struct ChampUseInfo {
    public string Name;
    public int Count;
}
