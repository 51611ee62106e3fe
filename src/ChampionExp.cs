using System;

[Serializable]
public class ChampionExp
{
    public string Name;
    public ExpValue Value;

    public ChampionExp()
    {
    }

    public ChampionExp(string name, ExpValue value)
    {
        Name = name;
        Value = value;
    }
}
