// Stand-in for the Unity engine's immediate-mode GUILayout: nothing is drawn here, so layout calls do nothing.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Space(float pixels) { }
    }
}
