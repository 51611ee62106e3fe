/*
 * Rectangle kept as four integers and exposed as a new RectInt on each read.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

[Serializable]
public class SpawnRect
{
    public int X;
    public int Y;
    public int Width;
    public int Height;

    public RectInt Rect => new RectInt(X, Y, Width, Height);
}
