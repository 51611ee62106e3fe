// Stand-in for UnityEngine.Texture (Unity engine), written from the calls in src/: size and filter of an image.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }
}
