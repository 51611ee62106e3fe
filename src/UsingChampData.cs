/*
 * Holds the champion indices allowed in a match as a list that can be filled with every champion,
 * counted by category, checked and toggled.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class UsingChampData
{
    public string FileName;
    public List<int> Champions = new List<int>();

    public UsingChampData()
    {
    }

    /// <summary>
    /// Replaces any previous contents with every index from 0 to the champion count minus one.
    /// </summary>
    public void Init()
    {
        Champions = new List<int>();
        for (int i = 0; i < Store.Global.Config.Game.Champions.Count; i++)
        {
            Champions.Add(i);
        }
    }

    public int GetCount(ChampionCategory category)
    {
        return Champions.Count(id => Store.Global.Config.Game.GetChampion(id).Category == category);
    }

    public bool IsUsed(int id)
    {
        return Champions.Contains(id);
    }

    /// <summary>
    /// Resolves the name to its index first, then checks the list.
    /// </summary>
    public bool IsUsed(string name)
    {
        return Champions.Contains(Store.Global.Config.Game.GetChampionIndex(name));
    }

    /// <summary>
    /// Remove drops only the first occurrence, so an id listed twice stays used after one toggle.
    /// </summary>
    public void Toggle(int id)
    {
        if (IsUsed(id))
        {
            Champions.Remove(id);
        }
        else
        {
            Champions.Add(id);
        }
    }
}
