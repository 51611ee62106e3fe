// Stand-in for UnityEngine.Random (Unity engine), written from the calls in src/.
// One shared generator; InitState reseeds it (the host may seed it for repeatable runs).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // Integer range: min inclusive, max exclusive (returns min when max <= min).
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return rng.Next(minInclusive, maxExclusive);
        }

        // Float range: both ends inclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        }

        public static float value
        {
            get { return (float)rng.NextDouble(); }
        }
    }
}
