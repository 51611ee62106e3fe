/*
 * Holds property entries, each with a type and a chance, and rolls athlete properties from them.
 * It can make one random pick, one new property for an athlete, or a fresh set of up to three.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PropertyProb
{
    public string Name;
    public string Type;
    public float Prob;
}

[CreateAssetMenu(fileName = "PropertyConfig", menuName = "DataConfig/propertyConfig")]
public class PropertyConfig : ScriptableObject
{
    public List<PropertyProb> Properties;

    public AthleteProperty GetRandom()
    {
        var temp = Properties.RandomSelect(default(UnityRandom));
        return AthleteProperty.Create(temp.Name);
    }

    /// <summary>
    /// Returns the first entry in list order that the athlete lacks, that passes its chance roll,
    /// and that does not repeat a held type other than "X". Returns null when no entry qualifies.
    /// </summary>
    public AthleteProperty CreateProperty(List<AthleteProperty> has)
    {
        var pre = new List<PropertyProb>();

        // Names not found in Properties add nothing to pre, so the later lookups on pre see only
        // known entries.
        foreach (var h in has)
            pre.AddRange(Properties.Where(p => p.Name == h.Name).Take(1));

        foreach (var p in Properties)
        {
            if (pre.Find(s => s.Name == p.Name) != null)
                continue;

            // Random.Range here spans 0 to 1 inclusive, so Prob 0.3 passes about 30 percent of the
            // time and Prob 1 always passes.
            if (Random.Range(0.0f, 1.0f) > p.Prob)
                continue;

            var find = pre.Find(pre => pre.Type == p.Type);

            if (p.Type != "X" && find != null)
                continue;

            return AthleteProperty.Create(p.Name);
        }

        return null;
    }

    public List<AthleteProperty> CreateProperties()
    {
        var result = new List<AthleteProperty>();

        var temp = new List<PropertyProb>();
        foreach (var p in Properties)
        {
            if (Random.Range(0.0f, 1.0f) > p.Prob)
                continue;
            
            var find = temp.Find(pre => pre.Type == p.Type);

            // On a type clash, a coin flip decides whether the new entry replaces the one already
            // kept.
            if (p.Type != "X" && find != null)
            {
                if (Random.Range(0.0f, 1.0f) <= 0.5f)
                {
                    temp.Remove(find);
                    temp.Add(p);
                }         
                continue;
            }
            temp.Add(p);
        }
        
        temp.Shuffle(default(UnityRandom));

        // After shuffling, at most three entries survive; an empty roll yields one property
        // created from the name "null".
        result = temp.Take(3).Select(p => AthleteProperty.Create(p.Name)).ToList();
        if (result.Count == 0)
            result.Add(AthleteProperty.Create("null"));
        return result;
    }
    
}
