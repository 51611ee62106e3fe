/*
 * Holds per-champion balance patch data that can be turned into a JSON string. That string is then
 * base64-encoded for transfer, and decoded back the same way. Init seeds one PatchData for each
 * champion in the game config. GetData and InitData then read or reset entries by champion name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// JsonUtility serializes only the public fields FileName and Champions, and needs the
/// parameterless constructor below.
/// </summary>
[System.Serializable]
public class BalanceChampData
{
    public string FileName;
    public List<PatchData> Champions;

    public BalanceChampData() { }

    public void Init()
    {
        Champions = new List<PatchData>();
        var champs = Store.Global.Config.Game.Champions;
        for (int i = 0; i < champs.Count; i++)
        {
            Champions.Add(new PatchData(champs[i].Name));
        }
    }

    public PatchData GetData(string champ)
    {
        // An unknown name gets a fresh PatchData that is returned but not added to Champions, so
        // changes to it are not kept.
        return Champions.Find(c => c.Name == champ) ?? new PatchData(champ);
    }

    public void InitData(string champ)
    {
        // Every entry with this name is dropped before the fresh one is appended, so the champion
        // ends up with exactly one default entry, placed last.
        Champions.RemoveAll(c => c.Name == champ);
        Champions.Add(new PatchData(champ));
    }
    public static string ToBase64(BalanceChampData data)
    {
        var json = JsonUtility.ToJson(data);
        return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json));
    }

    public static BalanceChampData FromBase64(string s)
    {
        var json = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(s));
        return JsonUtility.FromJson<BalanceChampData>(json);
    }
}
