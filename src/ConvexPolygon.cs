using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Vertices must be in counter-clockwise order for Contains to work.
/// </summary>
public struct ConvexPolygon 
{
    public List<Vector2> Vertices;

    // 반시계 방향으로 다각형이 성립 되어야 한다.
    public bool Contains(Vector2 v)
    {
        for(int i = 0; i < Vertices.Count; i++ )
        {
            // The modulo wraps the last vertex back to the first to close the polygon.
            float CCW_Value = CCW(Vertices[i], Vertices[(i + 1) % Vertices.Count],v);

            // 시계 방향이거나 일치하는 경우 false를 반환
            if(CCW_Value == -1.0f || CCW_Value == 0.0f)
                return false;
        }
        return true;
    }

    // 점 v가 line a -> b의 왼쪽이면 1 오른쪽이면 -1 일치 하면 0
    private int CCW(Vector2 a, Vector2 b, Vector2 v)
    {
        // Twice the signed area of triangle a, b, v; positive means v is to the left of a to b.
        float result = a.x * b.y + b.x * v.y + v.x * a.y - a.y * b.x - b.y * v.x - v.y * a.x;
        if(result > 0) return 1;
        if(result < 0 ) return -1;
        return 0;
    }
}
