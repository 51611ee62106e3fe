using UnityEngine;

/// <summary>
/// Holds no behaviour.
/// </summary>
public class ChangeInfoPanel : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
