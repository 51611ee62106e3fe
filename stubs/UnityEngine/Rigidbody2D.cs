// Stand-in for UnityEngine.Rigidbody2D (Unity engine), written from the calls in src/.
// No physics step: the body moves its transform by velocity each frame (EngineHost.RunFrame).
namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }
}
