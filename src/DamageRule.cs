using System.Linq;

/// <summary>
/// Event-match rule decided by damage: the game runs on while both sides have dealt the same.
/// </summary>
public class DamageRule : GameRule
{
    public override bool IsDraw(Game game)
    {
        int blue = game.FindChampions(c => c.Team == TeamType.Blue).Sum(c => c.Stat.Stat.Dealing);
        int red = game.FindChampions(c => c.Team == TeamType.Red).Sum(c => c.Stat.Stat.Dealing);
        return blue == red;
    }
}
