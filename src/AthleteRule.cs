/// <summary>
/// Event-match rule for the weak side: athletes' attack, defence and champion experience do not
/// count, so only the champions' own stats, the traits and condition remain.
/// </summary>
public class AthleteRule : GameRule
{
    public override AthleteMatch UpdateAthlete(AthleteMatch athlete)
    {
        AthleteMatch result = new AthleteMatch(athlete);
        result.Attack = 0;
        result.Defence = 0;
        for (int i = 0; i < result.Exps.Length; i++) result.Exps[i] = 0;
        return result;
    }
}
