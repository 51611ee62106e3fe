using System.Collections.Generic;

/// <summary>
/// An athlete as a match sees it: the cached stats plus speed buffs, traits and condition.
/// </summary>
[System.Serializable]
public class AthleteMatch : AthleteCache
{
    public string Name;
    public int AttackSpeed;
    public int SkillSpeed;
    public int Vamp;
    public int Condition;
    public List<AthleteProperty> Properties;
    /// <summary>
    /// Whether the athlete came in by a swap rather than the starting line-up.
    /// </summary>
    public bool IsChange;

    public AthleteMatch(Athlete athlete) : base(athlete)
    {
        Name = athlete.Name;
        AttackSpeed = athlete.AttackSpeed;
        SkillSpeed = athlete.SkillSpeed;
        Vamp = athlete.Vamp;
        Condition = athlete.Condition;
        Properties = new List<AthleteProperty>(athlete.Properties);
    }

    public AthleteMatch(AthleteMatch other) : base(other)
    {
        Name = other.Name;
        AttackSpeed = other.AttackSpeed;
        SkillSpeed = other.SkillSpeed;
        Vamp = other.Vamp;
        Condition = other.Condition;
        Properties = new List<AthleteProperty>(other.Properties);
        IsChange = other.IsChange;
    }

    public bool HasProperty<T>() where T : AthleteProperty
    {
        return Properties.Exists(p => p is T);
    }

    /// <summary>
    /// Own condition plus what the traits of the teammates on the field give to this athlete.
    /// </summary>
    public int GetConditionInGame(Game game)
    {
        int condition = Condition;
        Champion self = game.FindChampions(c => c.Athlete == this).Find(c => true);
        if (self == null) return condition;

        PropertyCheckData data = self.PropertyCheck;
        foreach (Champion mate in game.FindChampions(c => c.Team == self.Team && c != self && c.Athlete != null))
        {
            foreach (AthleteProperty property in mate.Athlete.Properties) condition += property.GetConditionEffect(data);
        }
        return condition;
    }
}
