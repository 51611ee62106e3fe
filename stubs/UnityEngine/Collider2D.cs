// Stand-in for UnityEngine.Collider2D (Unity engine), written from the calls in src/ (the OnTriggerEnter2D argument).
// An axis-aligned box of `size` (scaled by the object's scale) centred at the object's position plus `offset`.
// EngineHost.RunFrame sends OnTriggerEnter2D / OnTriggerExit2D when a trigger and a collider on an object with a
// Rigidbody2D start or stop overlapping.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Vector2 size = Vector2.one;

        internal Rect Box
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 extent = new Vector2(size.x * System.Math.Abs(s.x), size.y * System.Math.Abs(s.y));
                Vector2 centre = (Vector2)transform.position + offset;
                return new Rect(centre.x - extent.x / 2f, centre.y - extent.y / 2f, extent.x, extent.y);
            }
        }

        internal bool Touches(Collider2D other)
        {
            Rect a = Box, b = other.Box;
            return a.xMin < b.xMax && b.xMin < a.xMax && a.yMin < b.yMax && b.yMin < a.yMax;
        }
    }
}
