// Stand-in for the Unity engine's UnityEngine.Rendering.DefaultReflectionMode: where the scene's default reflections come from.
namespace UnityEngine.Rendering
{
    public enum DefaultReflectionMode { Skybox = 0, Custom = 1 }
}
