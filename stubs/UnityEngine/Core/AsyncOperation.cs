// Stand-in for the Unity engine's AsyncOperation: a coroutine that yields it waits until isDone.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		public float progress { get; internal set; }

		public bool allowSceneActivation { get; set; } = true;

		internal static AsyncOperation Completed()
		{
			return new AsyncOperation { isDone = true, progress = 1f };
		}
	}
}
