// Stand-in for the Unity engine's Input: mouse, touch and key state that a host or test sets.
// As in Unity, a press made during or between frames is seen by the next frame: "Down" is true in that frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<int, int> s_MousePressFrame = new Dictionary<int, int>();
        static readonly Dictionary<KeyCode, int> s_KeyPressFrame = new Dictionary<KeyCode, int>();
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get => (Touch[])s_Touches.Clone(); set => s_Touches = value ?? new Touch[0]; }
        public static Touch GetTouch(int index) => s_Touches[index];

        public static bool GetMouseButton(int button) => s_MousePressFrame.ContainsKey(button);
        public static bool GetMouseButtonDown(int button) => s_MousePressFrame.TryGetValue(button, out int f) && Time.frameCount == f + 1;
        public static bool GetKeyDown(KeyCode key) => s_KeyPressFrame.TryGetValue(key, out int f) && Time.frameCount == f + 1;

        // Host/test side: press or release a mouse button (optionally moving the pointer) or a key.
        public static void SetMouseButton(int button, bool down) { if (!down) s_MousePressFrame.Remove(button); else if (!s_MousePressFrame.ContainsKey(button)) s_MousePressFrame[button] = Time.frameCount; }
        public static void SetMouse(Vector3 position, bool down) { mousePosition = position; SetMouseButton(0, down); }
        public static void SetKey(KeyCode key, bool down) { if (!down) s_KeyPressFrame.Remove(key); else if (!s_KeyPressFrame.ContainsKey(key)) s_KeyPressFrame[key] = Time.frameCount; }

        public static void ResetInputAxes() { s_MousePressFrame.Clear(); s_KeyPressFrame.Clear(); s_Touches = new Touch[0]; mousePosition = Vector3.zero; }
    }
}
