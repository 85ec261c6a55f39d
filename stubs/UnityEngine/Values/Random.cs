// Stand-in for the Unity engine: Random.
namespace UnityEngine
{
    public static class Random
    {
        const int Steps = 1 << 24;
        static System.Random _rng = new System.Random();

        /// <summary>
        /// A seed repeats System.Random's numbers, not Unity's.
        /// </summary>
        public static void InitState(int seed) { _rng = new System.Random(seed); }

        public static float value => _rng.Next(Steps + 1) / (float)Steps;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) => max <= min ? min : _rng.Next(min, max);
    }
}
