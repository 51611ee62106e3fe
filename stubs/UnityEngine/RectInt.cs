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

        /// <summary>
        /// Read-only in this stub; in Unity, setting xMin, yMin, xMax or yMax moves that edge.
        /// </summary>
        public int xMin { get { return Math.Min(x, x + width); } }
        public int yMin { get { return Math.Min(y, y + height); } }
        public int xMax { get { return Math.Max(x, x + width); } }
        public int yMax { get { return Math.Max(y, y + height); } }

        // Max edges are exclusive.
        public bool Contains(Vector2Int p)
        {
            return p.x >= xMin && p.y >= yMin && p.x < xMax && p.y < yMax;
        }

        public override string ToString() { return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")"; }
    }
}
