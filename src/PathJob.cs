/*
 * A path request from Start to End on a named map, and its result path. Both carry the same
 * OnComplete callback, so the result can be handed back.
 */
using System.Collections.Generic;
using UnityEngine;

internal struct PathJob
{
    public string Map;
    public Vector2 Start;
    public Vector2 End;
    public TilePathFinder.OnComplete OnComplete;
}

internal struct PathJobResult {
    public List<Vector2> Path;
    public TilePathFinder.OnComplete OnComplete;
}
