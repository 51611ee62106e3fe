/// <summary>
/// Seeded random source, so a game with the same seed plays out the same. Range(int, int) excludes
/// its max, as the engine's does.
/// </summary>
public class RandomWrapper : IRandomInterface
{
    private readonly System.Random Random;

    public RandomWrapper(int seed)
    {
        Random = new System.Random(seed);
    }

    public int Range(int min, int max)
    {
        if (max <= min) return min;
        return Random.Next(min, max);
    }

    public float Range(float min, float max)
    {
        return min + (float)Random.NextDouble() * (max - min);
    }
}
