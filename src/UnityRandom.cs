/// <summary>
/// The engine's shared random source as an IRandomInterface; holds no state, so default works.
/// </summary>
public struct UnityRandom : IRandomInterface
{
    public int Range(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    public float Range(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }
}
