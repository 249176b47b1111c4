// Stand-in for the Spine Unity runtime's SkeletonAnimation component: holds the skeleton and its AnimationState and advances the state with the frame loop.
namespace Spine.Unity
{
	public class SkeletonAnimation : UnityEngine.MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public bool loop;

		public Skeleton skeleton = new Skeleton();
		public AnimationState state = new AnimationState();

		public string AnimationName
		{
			get
			{
				TrackEntry entry = state.GetCurrent(0);
				return entry == null ? null : entry.AnimationName;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					state.SetEmptyAnimation(0, 0f);
				}
				else
				{
					state.SetAnimation(0, value, loop);
				}
			}
		}

		private void Update()
		{
			state.Update(UnityEngine.Time.deltaTime);
		}
	}
}
