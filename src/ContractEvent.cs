/// <summary>
/// Event data for a contract: an ID and a year value.
/// </summary>
public struct ContractEvent {
    public int ID;
    public int Year;
}
