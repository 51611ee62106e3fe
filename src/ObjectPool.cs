using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses instances of prefabs: ClearChild hands the pulled children of a container back to the
/// pool (and destroys the others), Pull takes a pooled instance of a prefab or makes a new one.
/// </summary>
public static class ObjectPool
{
    static readonly Dictionary<GameObject, Stack<GameObject>> Pooled = new();
    // Which prefab each pulled instance was made from.
    static readonly Dictionary<GameObject, GameObject> Origin = new();

    public static GameObject Pull(GameObject prefab)
    {
        if (Pooled.TryGetValue(prefab, out var stack))
        {
            while (stack.Count > 0)
            {
                var obj = stack.Pop();
                // Instances destroyed with their scene compare equal to null.
                if (!obj)
                    continue;
                obj.SetActive(true);
                return obj;
            }
        }
        var inst = Object.Instantiate(prefab);
        Origin[inst] = prefab;
        return inst;
    }

    public static void ClearChild(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            var child = parent.GetChild(i).gameObject;
            // Detached first, so the container is empty at once for the children added next.
            child.transform.SetParent(null, false);
            if (Origin.TryGetValue(child, out var prefab))
            {
                child.SetActive(false);
                if (!Pooled.ContainsKey(prefab))
                    Pooled.Add(prefab, new Stack<GameObject>());
                Pooled[prefab].Push(child);
            }
            else
            {
                Object.Destroy(child);
            }
        }
    }
}
