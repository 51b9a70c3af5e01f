// Stand-in for the Unity engine: UnityEngine.Time, advanced by the frame step (Engine.Step).
namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1;

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0 ? 0 : value; }
        }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            // There is no cap here, whereas Unity limits deltaTime to Time.maximumDeltaTime.
            deltaTime = seconds * scale;
            time += deltaTime;
            unscaledTime += seconds;
        }

        internal static void Reset()
        {
            scale = 1;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            frameCount = 0;
        }
    }
}
