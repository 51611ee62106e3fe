// Stand-in for UnityEngine.Collider2D (Unity engine), written from the calls in src/ (the OnTriggerEnter2D argument).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }
}
