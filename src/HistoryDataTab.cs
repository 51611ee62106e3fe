/*
 * An empty behaviour whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class HistoryDataTab : MonoBehaviour
{
    private void Start() {
    }

    private void Update() {
        
    }
}
