// Stand-in for the Unity engine's AudioClip: a sound asset; only its length is known (a blank placeholder lasts 0 s).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
