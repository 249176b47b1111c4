// Stand-in for the Unity engine's YieldInstruction: base of the objects a coroutine can wait on.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
