// Stand-in for the Unity engine's KeyCode: keyboard keys (only those the game reads).
namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }
}
