/// <summary>
/// Role a player takes in a match.
/// </summary>
public enum MatchPosition {
    Dealer, //Dealer (판딜러)
    Tanker, //Tanker (탱커)
    Healer, //Healer (힐러)
}
