/*
 * Adds two child sprites to an arrow that follow mirrored quadratic Bézier arcs from Start to End,
 * each keyed to how far the arrow has travelled.
 */
using UnityEngine;
using UnityEngine.UI;

public class DancerSkillView : ArrowView
{
    public Transform Up;
    public Transform Down;
    void LateUpdate()
    {
        var r = Vector2.Distance(transform.localPosition, Start) / Vector2.Distance(Start, End);
        var dir = (Vector2)(End-Start);
        dir.Normalize();
        var dir2 = new Vector2(-dir.y,dir.x);
        var dir3 = new Vector2(dir.y,-dir.x);
        var mid = Vector2.Lerp(Start,End,0.5f);
        
        // Start (0,0) and End (10,0) give mid (5,0) and control points (5,5) and (5,-5). The bow
        // is capped at 25 for long paths.
        var length = Mathf.Min((End-Start).magnitude,50);

        var con1 = mid + dir2 * length *0.5f;
        var con2 = mid + dir3 * length *0.5f;

        var p1 = (Vector3)Curve(Start,con1,End,r);
        var p2 = (Vector3)Curve(Start,con2,End,r);
        
        // Children are positioned relative to the arrow, so the arrow's own position is
        // subtracted.
        Up.localPosition = p1-transform.localPosition;
        Down.localPosition = p2-transform.localPosition;
    }

    Vector2 Curve(Vector2 st,Vector2 con,Vector2 ed,float r)
    {
        return (1 - r)*(1 - r)*st + 2 * r*(1 - r)*con + r*r*ed;
    }
}
