/*
 * Spins the object about its z axis at Speed degrees per second.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
    public float Speed;
    
    void Update()
    {
        transform.Rotate(0,0,Speed*Time.deltaTime);
    }
}
