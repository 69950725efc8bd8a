// Stand-in for UnityEngine.Random (Unity engine, not rebuilt): seedable, deterministic random numbers.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(System.Environment.TickCount); // seeded afresh at each launch, as the engine does

        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static float value => (float)rng.NextDouble();
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : max < min ? rng.Next(max + 1, min + 1) : min;
        public static float Range(float min, float max) => min + value * (max - min);
        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = rng.NextDouble() * 2 * System.Math.PI, r = System.Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(r * System.Math.Cos(a)), (float)(r * System.Math.Sin(a)));
            }
        }
    }
}
