/*
 * Holds the GameSetting and the Entities list, with lookups by index, by name and by type.
 * Champions is the ChampionInfo subset of Entities, and a champion's index in it is the id used by
 * GetChampion and by the patch-order store's results. Name lookups for any entity use a dictionary
 * that is built on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "GameConfig", menuName = "Config/GameConfig")]
public class GameConfig : ScriptableObject
{
    public GameSetting Setting;
    public List<EntityInfo> Entities;


    public List<ChampionInfo> Champions
    {
        get
        {
            // The cache is NonSerialized, so it is rebuilt after loading, but later edits to
            // Entities are not picked up.
            if (ChampionsCache == null)
            {
                ChampionsCache = Entities.OfType<ChampionInfo>().ToList();
            }

            return ChampionsCache;
        }
    }

    private Dictionary<string, EntityInfo> Dict;
    
    [NonSerialized]
    private List<ChampionInfo> ChampionsCache;

    private void BuildDict()
    {
        if (Dict != null)
        {
            return;
        }

        Dict = new Dictionary<string, EntityInfo>();
        foreach (var e in Entities)
        {
            // Duplicate names overwrite earlier entries, so the last entity with a given name
            // wins.
            Dict[e.Name] = e;
        }
    }

    public List<ChampionInfo> GetChampionsByPatch(int patch)
    {
        var store = Store.Global.Get<PatchOrderData>();
        return store.GetChampionsByPatch(patch);
    }

    public List<string> GetNowPatched(int patch)
    {
        var store = Store.Global.Get<PatchOrderData>();
        // Ids from the store are indexes into Champions and are turned into names here.
        return store.GetNowPatched(patch).Select(id => Champions[id].Name).ToList();
    }

    public ChampionInfo GetChampion(int id)
    {
        // Out-of-range ids return null instead of throwing.
        if (id < 0 || Champions.Count <= id)
        {
            return null;
        }

        return Champions[id];
    }

    public ChampionInfo GetChampionByName(string name)
    {
        return Champions.Find(c => c.Name == name);
    }

    public int GetChampionIndex(string name)
    {
        return Champions.FindIndex(c => c.Name == name);
    }

    public T GetEntity<T>(string name) where T : EntityInfo
    {
        if (name == null)
        {
            return null;
        }

        BuildDict();
        if (!Dict.ContainsKey(name))
        {
            return null;
        }

        // An entity that is not a T also yields null.
        return Dict[name] as T;
    }
}
