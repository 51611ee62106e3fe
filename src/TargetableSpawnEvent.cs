/*
 * Spawn event that adds max HP, an info name, a champion flag and a link state. Info looks the
 * name up in the global config on every read, and Ghoul spawns with a null name.
 */
using UnityEngine;

[System.Serializable]
public class TargetableSpawnEvent : SpawnEvent
{
    public int MaxHp;
    
    public string InfoName;
    public bool IsChampion;
    public LinkType LinkState;

    public TargetableSpawnEvent(int entity, int frame,Vector2Int position, string infoName, int maxHp, bool isChampion, LinkType linkState) : base(entity, frame, position)
    {
        MaxHp = maxHp;
        InfoName = infoName;
        IsChampion = isChampion;
        LinkState = linkState;
    }

    public EntityInfo Info => Store.Global.Config.GetEntityInfo<EntityInfo>(InfoName);
}
