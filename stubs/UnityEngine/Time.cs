// Stand-in for UnityEngine.Time (Unity engine, not rebuilt): game time advanced by EngineLoop, one frame = 0.02 s x timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime => EngineLoop.frameTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Clear()
        {
            now = 0; deltaTime = 0; timeScale = 1f; frameCount = 0;
        }
    }
}
