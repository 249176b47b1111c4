// Stand-in for the Spine Unity runtime's SkeletonDataAsset: the skeleton data asset a component points at; no data is read.
namespace Spine.Unity
{
	public class SkeletonDataAsset : UnityEngine.ScriptableObject
	{
	}
}
