// Stand-in for UnityEngine.Sprite (Unity engine), written from the calls in src/: an inert holder of an image part.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Texture2D texture = new Texture2D(1, 1); // an imported sprite always has its texture
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "Sprite" };
        }
    }
}
