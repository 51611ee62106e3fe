/*
 * Pairs a sprite with a pixel offset, serializable so it can be edited in a list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GunnerFrame
{
    public Sprite Down;
    public Vector2Int Offset;
}
