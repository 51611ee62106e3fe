using UnityEngine;

/// <summary>
/// Serializable holder of a Vector2Int, so events that carry positions can be sent over the network.
/// </summary>
[System.Serializable]
public class Vector2IntWrapper
{
    public int X;
    public int Y;

    public Vector2IntWrapper(Vector2Int value)
    {
        X = value.x;
        Y = value.y;
    }

    public Vector2Int Value => new Vector2Int(X, Y);
}
