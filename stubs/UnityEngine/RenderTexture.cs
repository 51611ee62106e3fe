// Stand-in for UnityEngine.RenderTexture (Unity engine), written from the calls in src/: a target nothing draws into.
namespace UnityEngine
{
    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active;
    }
}
