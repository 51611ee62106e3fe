using System.Collections.Generic;

/// <summary>
/// One bench game as written to sample.json: each side's champions with their athletes' stats and
/// the final score.
/// </summary>
public class JsonGameData
{
    public List<JsonChampData> Blue = new List<JsonChampData>();
    public List<JsonChampData> Red = new List<JsonChampData>();
    public int BlueScore;
    public int RedScore;
}
