// Stand-in for UnityEngine.Renderer (Unity engine), written from the calls in src/: an inert holder of draw settings.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
}
