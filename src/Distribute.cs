/// <summary>
/// Spread of the champions' win, pick and ban rates over a batch of bench matches.
/// </summary>
public class Distribute
{
    public float WinRateVar;
    public float PickVar;
    public float BanVar;

    // The minimums start at the largest float so the first champion sets them.
    public float MinWinRate = float.MaxValue;
    public float MaxWinRate;
    public float MinPickRate = float.MaxValue;
    public float MaxPickRate;
    public float MinBanRate = float.MaxValue;
    public float MaxBanRate;
}
