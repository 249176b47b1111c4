// Stand-in for the Unity engine's ResourceRequest: an asynchronous Resources.Load, done at once here.
namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
