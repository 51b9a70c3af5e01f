// Stand-in for the Unity engine: UnityEngine.Screen. There is no display here: a fixed
// 1920x1080 screen at 96 dpi, in a window.
namespace UnityEngine
{
    public static class Screen
    {
        public static Resolution currentResolution
        {
            get { return new Resolution { width = 1920, height = 1080 }; }
        }

        public static float dpi
        {
            get { return 96; }
        }

        public static bool fullScreen { get; set; }
    }
}
