// Stand-in for the Unity engine's Space: the frame of reference of Transform.Rotate.
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
