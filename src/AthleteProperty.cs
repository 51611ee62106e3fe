/*
 * Athlete traits as subclasses of a base whose virtual members return neutral defaults: ID -1, not
 * in-game, never applied, zero modifiers and an empty StatBuff. Each subclass overrides only what
 * it changes. Create builds a trait from its snake_case name by reflection. Target traits supply
 * the enemy-targeting breaker for matches, others add a fixed StatBuff, and some have no modifiers
 * at all.
 */
using System;
using UnityEngine;
using System.Text;

[Serializable]
public class AthleteProperty
{
    public virtual int ID { get { return -1; } }

    public virtual bool InGameProperty { get { return false; } }

    public virtual bool IsApplyed(PropertyCheckData data) { return false; }
    
    public virtual int GetAttack(PropertyCheckData data) { return 0; }
    public virtual int GetDefence(PropertyCheckData data) { return 0; }
    public virtual int GetConditionEffect(PropertyCheckData data) { return 0; }
    public virtual StatBuff GetBuff(PropertyCheckData data) { return new StatBuff(); }

    public string Name { get; private set; }

    /// <summary>
    /// Builds the class name by upper-casing the first character and each character after an
    /// underscore, and dropping the underscores: "fast_man" becomes "AthleteFastManProperty". Name
    /// keeps the original string.
    /// </summary>
    public static AthleteProperty Create(string name)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(name[0].ToEnUpper());
        for (int i = 1; i < name.Length; i++)
        {
            if (name[i] == '_')
            {
                i++;
                sb.Append(name[i].ToEnUpper());
            }
            else
                sb.Append(name[i]);
        }

        var ap = Activator.CreateInstance(Type.GetType($"Athlete{sb}Property")) as AthleteProperty;
        ap.Name = name;
        return ap;
    }
}

[Serializable]
public class AthleteNullProperty : AthleteProperty
{
    public override int ID { get { return 0; } }
}

[Serializable]
public class AthleteTargetProperty : AthleteProperty
{
    public override int ID { get { return 1; } }

    public override bool InGameProperty { get { return true; } }

    /// <summary>
    /// Default targeting uses the Nearest policy; the subclasses below swap in MinHP, the chicken
    /// breaker or LiveLong.
    /// </summary>
    public virtual ActionTargetBreaker CreateEnemyBreaker(IRandomInterface rnd)
    {
        return new ActionTargetBreaker(ActionTargetPolicy.Nearest, rnd, 9999);
    } 
}

[Serializable]
public class AthleteTargetMinHpProperty : AthleteTargetProperty
{
    public override int ID { get { return 2; } }

    public override ActionTargetBreaker CreateEnemyBreaker(IRandomInterface rnd)
    {
        return new ActionTargetBreaker(ActionTargetPolicy.MinHP, rnd, 9999);
    }
}

[Serializable]
public class AthleteChickenProperty : AthleteTargetProperty
{
    public override int ID { get { return 3; } }

    public override ActionTargetBreaker CreateEnemyBreaker(IRandomInterface rnd)
    {
        return new ActionTargetChickenBreaker(rnd);
    }
}

[Serializable]
public class AthleteFastManProperty : AthleteProperty
{
    public override int ID { get { return 4; } }

    public override StatBuff GetBuff(PropertyCheckData data)
    {
        return new StatBuff() { MoveSpeed = 1 };
    }
}

[Serializable]
public class AthleteWindProperty : AthleteProperty
{
    public override int ID { get { return 5; } }
    public override StatBuff GetBuff(PropertyCheckData data)
    {
        return new StatBuff() { AttackSpeed = 10 };
    }
}

[Serializable]
public class AthleteThornProperty : AthleteProperty
{
    public override int ID { get { return 6; } }

    public override bool InGameProperty { get { return true; } }
}

[Serializable]
public class AthleteSpearProperty : AthleteProperty
{
    public override int ID { get { return 7; } }

    public override StatBuff GetBuff(PropertyCheckData data)
    {
        return new StatBuff() { DefenceIgnore = 10 };
    }
}

[Serializable]
public class AthleteFastCastProperty : AthleteProperty
{
    public override int ID { get { return 8; } }

    public override StatBuff GetBuff(PropertyCheckData data)
    {
        return new StatBuff() { SkillSpeed = 10 };
    }
}

/// <summary>
/// No modifiers of its own; Athlete checks for it to keep condition at -10 or above.
/// </summary>
[Serializable]
public class AthletePositiveProperty : AthleteProperty
{
    public override int ID { get { return 9; } }
}

/// <summary>
/// No modifiers of its own; Athlete checks for it to keep condition at 9 or below.
/// </summary>
[Serializable]
public class AthleteNegativeProperty : AthleteProperty
{
    public override int ID { get { return 10; } }
}

[Serializable]
public class AthleteSlowManProperty : AthleteProperty
{
    public override int ID { get { return 11; } }

    public override StatBuff GetBuff(PropertyCheckData data)
    {
        return new StatBuff() { MoveSpeed = -1 };
    }
}

[Serializable]
public class AthleteWinningMindProperty : AthleteTargetProperty
{
    public override int ID { get { return 12; } }

    public override ActionTargetBreaker CreateEnemyBreaker(IRandomInterface rnd)
    {
        return new ActionTargetBreaker(ActionTargetPolicy.LiveLong, rnd, 9999);
    }
}
