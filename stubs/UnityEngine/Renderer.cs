// Stand-in for UnityEngine.Renderer (Unity engine), written from the calls in src/: an inert holder of draw settings.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material instance;

        // Like the engine, a renderer always has a material of its own to change.
        public Material material
        {
            get { return instance ??= new Material((Shader)null); }
            set { instance = value; }
        }
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
}
