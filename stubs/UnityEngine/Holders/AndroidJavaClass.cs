// Stand-in for the Unity engine's AndroidJavaClass (a Java class reached through JNI): there is no Android here, so every call returns default(T).
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
