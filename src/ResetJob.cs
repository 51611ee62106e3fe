/*
 * A map name with the mesh vertices and triangle indices for a reset job.
 */
using UnityEngine;

internal struct ResetJob {
    public string Map;
    public Vector3[] Vertices;
    public int[] Triangles;
}
