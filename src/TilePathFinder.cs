using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tile path finder's request protocol: a PathJob names the callback that receives the found
/// path (PathJobResult carries it back).
/// </summary>
public static class TilePathFinder
{
    public delegate void OnComplete(List<Vector2> path);
}
