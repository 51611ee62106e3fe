/// <summary>
/// How often a champion was picked, for the league news.
/// </summary>
public class PickbanData
{
    public string Name;
    public int Count;
}
