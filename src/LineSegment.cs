/*
 * A 2D segment between Start and End, with point interpolation and a strict crossing test.
 */
using UnityEngine;


// 선분 (Line Segment)
public struct LineSegment 
{
    public Vector2 Start;
    public Vector2 End;

    public LineSegment(float sx, float sy, float ex, float ey)
    {
        Start = new Vector2(sx, sy);
        End = new Vector2(ex, ey);
    }

    public override string ToString()
    {
        return $"({Start.x},{Start.y}) - ({End.x},{End.y})";
    }

    public Vector2 ByRate(float rate)
    {
        return Vector2.Lerp(Start, End, rate);
    }

    // 선분이 교차 하는지 검사
    public bool Intersect(LineSegment other)
    {
        // Cross product of both directions; zero means parallel, collinear or zero-length, all
        // reported as not crossing.
        float bunmo = (End.x - Start.x) * (other.End.y - other.Start.y) - (End.y - Start.y) * (other.End.x - other.Start.x);

        // 두 선분이 평행할 때
        if (bunmo == 0)
            return false;
        
        float bunja_a = (Start.y - other.Start.y) * (other.End.x - other.Start.x) - (Start.x - other.Start.x) * (other.End.y - other.Start.y);
        float bunja_b = (Start.y - other.Start.y) * (End.x - Start.x) - (Start.x - other.Start.x) * (End.y - Start.y);

        if (bunja_a == 0 || bunja_b == 0)
            return false;

        // a and b are the crossing's fractions along this and the other segment: (0,0)-(2,2)
        // against (0,2)-(2,0) gives -4 / -8 = 0.5 each, so true. Touching at an endpoint gives
        // false.
        float a = bunja_a / bunmo;
        float b = bunja_b / bunmo;

        return ((a > 0) && (a < 1) && (b > 0) && (b < 1));
    }
}
