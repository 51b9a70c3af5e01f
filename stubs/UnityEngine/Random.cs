// Stand-in for the Unity engine: UnityEngine.Random. Seeded with Random.InitState for a
// repeatable run.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }

        /// <summary>An int from min (included) to max (excluded); min when they are equal.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        public static float value
        {
            get { return (float)generator.NextDouble(); }
        }
    }
}
