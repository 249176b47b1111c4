// Stand-in for the Spine runtime's Skeleton: the pose of one skeleton; nothing here draws it.
namespace Spine
{
	public class Skeleton
	{
	}
}
