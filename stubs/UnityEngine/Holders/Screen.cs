// Stand-in for the Unity engine's Screen: the display's size and settings (a 1280x720 window unless a host or test sets it).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
