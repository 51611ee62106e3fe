/*
 * Integer convex polygon built vertex by vertex, with a strict point-inside test.
 */
using System.Collections.Generic;
using UnityEngine;

public struct ConvexPolygonInt
{
    public List<Vector2Int> Vertices;

    public void Add(Vector2Int pos)
    {
        if (this.Vertices == null)
        {
            this.Vertices = new List<Vector2Int>();
        }

        this.Vertices.Add(pos);
    }

    /// <summary>
    /// True only when v lies strictly left of every edge, so vertices must be in counterclockwise
    /// order and points on an edge count as outside; Add must have been called first, since
    /// Vertices starts null.
    /// </summary>
    public bool IsIn(Vector2Int v)
    {
        for (var i = 0; i < this.Vertices.Count; i++)
        {
            var r = this.CCW(this.Vertices[i], this.Vertices[(i + 1) % this.Vertices.Count], v);
            if (r == -1 || r == 0)
            {
                return false;
            }
        }
        return true;
    }

    private int CCW(Vector2Int a, Vector2Int b, Vector2Int v)
    {
        // Twice the signed area of triangle a, b, v. Example: a (0,0), b (1,0), v (0,1) gives 1,
        // meaning left.
        var r = a.x * b.y + b.x * v.y + v.x * a.y - a.y * b.x - b.y * v.x - v.y * a.x;
        if (r > 0)
        {
            return 1;
        }
        else if (r < 0)
        {
            return -1;
        }

        return 0;
    }
}
