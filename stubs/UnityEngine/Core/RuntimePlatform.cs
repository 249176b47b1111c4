// Stand-in for the Unity engine's RuntimePlatform; the stand-in reports LinuxPlayer (a desktop player).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11,
		LinuxPlayer = 13
	}
}
