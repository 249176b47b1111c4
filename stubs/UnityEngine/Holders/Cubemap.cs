// Stand-in for the Unity engine's Cubemap: a six-sided texture asset (only held here).
namespace UnityEngine
{
    public class Cubemap : Texture { }
}
