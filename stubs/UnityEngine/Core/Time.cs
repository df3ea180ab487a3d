// Stand-in for UnityEngine.Time (Unity engine): only the members this project calls. The clock is
// the stand-in's frame loop: each PlayerLoop.Step(dt) advances the unscaled time by dt and the
// scaled time by dt * timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_LevelLoadTime;
        private static float s_DeltaTime;
        private static int s_FrameCount;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }
        internal static int frameCount { get { return s_FrameCount; } }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            s_FrameCount++;
            s_DeltaTime = dt * timeScale;
            s_UnscaledTime += dt;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_LevelLoadTime = 0;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
            timeScale = 1f;
        }
    }
}
