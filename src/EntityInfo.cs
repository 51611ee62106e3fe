/*
 * Base ScriptableObject for configured entities; GameConfig looks them up by Name.
 */
using UnityEngine;

public class EntityInfo : ScriptableObject
{
    public string Name;
}
