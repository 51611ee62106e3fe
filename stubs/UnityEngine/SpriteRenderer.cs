// Stand-in for UnityEngine.SpriteRenderer (Unity engine), written from the calls in src/: keeps its sprite and settings.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
        public Vector2 size = Vector2.one;
    }
}
