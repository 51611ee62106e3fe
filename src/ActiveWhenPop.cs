using UnityEngine;

/// <summary>
/// Start and Update are empty, so enabling this component changes nothing itself.
/// </summary>
public class ActiveWhenPop : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
