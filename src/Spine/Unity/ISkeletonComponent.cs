/*
 * Component exposing its skeleton data asset and Skeleton, both read-only.
 */
namespace Spine.Unity
{
	public interface ISkeletonComponent
	{
		SkeletonDataAsset SkeletonDataAsset {get;}
		Skeleton Skeleton {get;}
	}
}
