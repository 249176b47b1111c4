// Stand-in for the Unity engine's SpriteMeshType: how a sprite's mesh is built.
namespace UnityEngine
{
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
}
