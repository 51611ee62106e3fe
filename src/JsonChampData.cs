/// <summary>
/// A picked champion in sample.json: its config index and the athlete's attack and defence with
/// the champion experience added.
/// </summary>
public class JsonChampData
{
    public int Index;
    public int Attack;
    public int Defence;
}
