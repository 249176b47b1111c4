/*
 * Bone-update callback that receives an ISkeletonAnimation and returns nothing.
 */
namespace Spine.Unity
{
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);
}
