// Stand-in for UnityEngine.RectInt (Unity engine), written from the calls in src/.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct RectInt
    {
        public int x;
        public int y;
        public int width;
        public int height;

        public RectInt(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public RectInt(Vector2Int position, Vector2Int size) : this(position.x, position.y, size.x, size.y)
        {
        }

        public Vector2Int position { get { return new Vector2Int(x, y); } set { x = value.x; y = value.y; } }
        public Vector2Int size { get { return new Vector2Int(width, height); } set { width = value.x; height = value.y; } }
        public int xMin { get { return Math.Min(x, x + width); } }
        public int yMin { get { return Math.Min(y, y + height); } }
        public int xMax { get { return Math.Max(x, x + width); } }
        public int yMax { get { return Math.Max(y, y + height); } }
        public Vector2Int min { get { return new Vector2Int(xMin, yMin); } }
        public Vector2Int max { get { return new Vector2Int(xMax, yMax); } }
        public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

        // Max edges are exclusive.
        public bool Contains(Vector2Int p)
        {
            return p.x >= xMin && p.y >= yMin && p.x < xMax && p.y < yMax;
        }

        public bool Overlaps(RectInt other)
        {
            return other.xMin < xMax && other.xMax > xMin && other.yMin < yMax && other.yMax > yMin;
        }

        public override string ToString() { return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")"; }
    }
}
