/*
 * Deactivates its object at start if a networked game is active.
 */
using UnityEngine;

public class SingleButton : MonoBehaviour
{
    void Start()
    {
        if(NetworkHandler.Instance.State.IsInGame())
        {
            gameObject.SetActive(false);
        }
    }
}
