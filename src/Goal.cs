/*
 * Pairs a grid-cell Center with an integer From value.
 */
using UnityEngine;

public struct Goal
{
    public Vector2Int Center;
    public int From;
}
