/*
 * Serializable pairing of a prefab with a count, editable in the Inspector.
 */
using UnityEngine;
    
[System.Serializable]
public class PoolReserve
{
    public GameObject Prefab;
    public int Count;
}
