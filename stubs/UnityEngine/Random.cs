// Stand-in for UnityEngine.Random: seeded System.Random (seed 0) so runs are repeatable.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
    }
}
