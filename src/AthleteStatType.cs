/// <summary>
/// Kinds of athlete stat: attack, defence and champion experience.
/// </summary>
public enum AthleteStatType {
    Attack,
    Defence,
    ChampionExp
}
