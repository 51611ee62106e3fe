/*
 * Integer 2D line segment with interpolation and a strict crossing test.
 */
using UnityEngine;

public struct LineSegmentInt
{
    public Vector2Int Start;
    public Vector2Int End;

    public LineSegmentInt(int sx, int sy, int ex, int ey)
    {
        this.Start = new Vector2Int(sx, sy);
        this.End = new Vector2Int(ex, ey);
    }

    public override string ToString()
    {
        return $"({Start.x},{Start.y}) - ({End.x},{End.y})";
    }

    /// <summary>
    /// Mathf.Lerp clamps rate to 0 to 1, then the cast truncates. Example: (0,0)-(10,5) at 0.5
    /// gives (5,2).
    /// </summary>
    public Vector2Int ByRate(float rate)
    {
        return new Vector2Int(
            (int)Mathf.Lerp(Start.x, End.x, rate),
            (int)Mathf.Lerp(Start.y, End.y, rate)
        );
    }

    public bool Intersect(LineSegmentInt other)
    {
        // m1 is the cross product of the two directions; zero means parallel or collinear, which
        // never counts as a crossing.
        var m1 = (End.x - Start.x) * (other.End.y - other.Start.y) - (End.y - Start.y) * (other.End.x - other.Start.x);
        if (m1 == 0)
        {
            return false;
        }
        var m2 = (Start.y - other.Start.y) * (other.End.x - other.Start.x) - (Start.x - other.Start.x) * (other.End.y - other.Start.y);
        var m3 = (Start.y - other.Start.y) * (End.x - Start.x) - (Start.x - other.Start.x) * (End.y - Start.y);
        if (m2 == 0 || m3 == 0)
        {
            return false;
        }
        // m2/m1 and m3/m1 are where the crossing falls along this and the other segment. Both must
        // lie strictly between 0 and 1, so touching at an end point does not count.
        return ((m2 >= 0 && m2 < m1) || (m2 <= 0 && m2 > m1)) && ((m3 >= 0 && m3 < m1) || (m3 <= 0 && m3 > m1));
    }
}
