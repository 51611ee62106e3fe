/*
 * Moves the main camera to a stored position and orthographic size.
 */
using UnityEngine;

[System.Serializable]
public class CameraSetter
{
    public Vector3 Pos;
    public float Size;

    public void Set()
    {
        Camera.main.transform.position = Pos;
        Camera.main.orthographicSize = Size;
    }
}
