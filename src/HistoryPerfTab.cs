/*
 * An empty behaviour whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class HistoryPerfTab : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update() {
        
    }
}
