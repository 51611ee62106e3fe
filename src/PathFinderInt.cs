/*
 * Picks one integer point to move to, at distance From from a goal's Center, on a width by height
 * field that keeps a radius margin. For each goal, FindTargetPos projects a shifted start onto the
 * goal's ring. If that point is near the border, it returns the ring's crossings with the margin
 * lines instead. Find then drops candidates inside any goal's ring and keeps the one nearest
 * start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PathFinderInt
{
    public delegate int GoalChecker(Vector2Int v);

    private readonly int width;
    private readonly int height;
    private readonly int radius;
    private readonly PathFinderMoveType side;
    private List<Goal> goals = new List<Goal>();
    private Vector2Int start;
    private Vector2Int mid;
    private StrategyAllyDistance strategy;

    public PathFinderInt(int width, int height, Vector2Int start, int radius, TeamType team, SideType side, StrategyAllyDistance strategy, Vector2Int mid)
    {
        this.width = width;
        this.height = height;
        this.start = start;
        this.radius = radius;
        this.mid = mid;
        this.strategy = strategy;

        // Blue allies and red enemies move Left, blue enemies and red allies move Right, and any
        // other combination gives None.
        if (side == SideType.Ally && team == TeamType.Blue || side == SideType.Enemy && team == TeamType.Red)
        {
            this.side = PathFinderMoveType.Left;
        }
        else if (side == SideType.Enemy && team == TeamType.Blue || side == SideType.Ally && team == TeamType.Red)
        {
            this.side = PathFinderMoveType.Right;
        }
        else
        {
            this.side = PathFinderMoveType.None;
        }
    }

    public void AddGoal(Goal goal)
    {
        this.goals.Add(goal);
    }

    public List<Vector2Int> Find()
    {
        var list = new List<Vector2Int>();
        foreach (var g in this.goals)
        {
            list.AddRange(this.FindTargetPos(start, g));
        }

        // Drops points within From - 5 of any goal center, so a point valid for one goal but too
        // close to another is discarded.
        list.RemoveAll(p => IsIn(p));
        if (list.Count == 0)
        {
            return new List<Vector2Int>();
        }

        // Returns at most one point, the nearest to start by squared distance; an empty list means
        // no candidate survived.
        return new List<Vector2Int> { list.MinBy(v => v.DistanceSq(start)) };
    }

    private bool IsIn(Vector2Int p)
    {
        foreach (var goal in goals)
        {
            if (goal.Center.DistanceSq(p) <= (goal.From - 5) * (goal.From - 5))
            {
                return true;
            }
        }

        return false;
    }

    private List<Vector2Int> FindTargetPos(Vector2Int start, Goal goal)
    {
        // Other strategies move start by half its offset from mid, away from mid or toward it for
        // Near. Example: start (100,0) and mid (0,0) give (150,0), or (50,0) for Near.
        if (this.strategy != StrategyAllyDistance.Front)
        {
            var diff = start - this.mid;
            diff.x /= 2;
            diff.y /= 2;
            if (this.strategy == StrategyAllyDistance.Near)
            {
                diff = -diff;
            }

            start.x += Mathf.RoundToInt(diff.x);
            start.y += Mathf.RoundToInt(diff.y);
        }

        var dir = (Vector2)(start - goal.Center);
        dir.Normalize();
        // A Left mover on the goal's right side is moved onto the goal's vertical line, so it
        // approaches from above or below. A start level with the center is nudged by 5 so that dir
        // is not zero; Right does the mirror case.
        if (this.side == PathFinderMoveType.Left && dir.x > 0)
        {
            start.x = goal.Center.x;
            if (start.y == goal.Center.y)
            {
                start.y -= 5;
            }

            dir = (Vector2)(start - goal.Center);
            dir.Normalize();
        }
        else if (this.side == PathFinderMoveType.Right && dir.x < 0)
        {
            start.x = goal.Center.x;
            if (start.y == goal.Center.y)
            {
                start.y += 5;
            }

            dir = (Vector2)(start - goal.Center);
            dir.Normalize();
        }

        // Example: Center (50,50), From 20 and dir (1,0) give (70,50).
        var targetPos = Vector2Int.FloorToInt((Vector2)goal.Center + (dir * goal.From));

        if (targetPos.x <= this.radius || targetPos.x >= this.width - this.radius || targetPos.y <= this.radius || targetPos.y >= this.height - this.radius)
        {
            var v = new List<Vector2Int>();
            v.AddRange(this.IntersectX(goal, this.radius));
            v.AddRange(this.IntersectX(goal, this.width - this.radius));
            v.AddRange(this.IntersectY(goal, this.radius));
            v.AddRange(this.IntersectY(goal, this.height - this.radius));

            return v;
        }
        else
        {
            return new List<Vector2Int> { targetPos };
        }
    }

    /// <summary>
    /// Up to two points where the ring meets vertical line x, keeping only those strictly inside
    /// the y margin. Example: Center (10,50), From 13 and x 5 give length 12, so y is 62 and 38.
    /// </summary>
    private List<Vector2Int> IntersectX(Goal g, int x)
    {
        var list = new List<Vector2Int>();
        var dist = Mathf.Abs(g.Center.x - x);
        if (dist > g.From)
        {
            return list;
        }

        var length = Mathf.FloorToInt(Mathf.Sqrt(g.From * g.From - dist * dist));
        var a = g.Center.y + length;
        var b = g.Center.y - length;
        if (a > this.radius && a < this.height - this.radius)
        {
            list.Add(new Vector2Int(x, a));
        }

        if (b > this.radius && b < this.height - this.radius)
        {
            list.Add(new Vector2Int(x, b));
        }

        return list;
    }

    /// <summary>
    /// Same as IntersectX with the axes swapped, for horizontal line y.
    /// </summary>
    private List<Vector2Int> IntersectY(Goal g, int y)
    {
        var list = new List<Vector2Int>();
        var dist = Mathf.Abs(g.Center.y - y);
        if (dist > g.From)
        {
            return list;
        }

        var length = Mathf.FloorToInt(Mathf.Sqrt(g.From * g.From - dist * dist));
        var a = g.Center.x + length;
        var b = g.Center.x - length;
        if (a > this.radius && a < this.width - this.radius)
        {
            list.Add(new Vector2Int(a, y));
        }

        if (b > this.radius && b < this.width - this.radius)
        {
            list.Add(new Vector2Int(b, y));
        }

        return list;
    }
}
