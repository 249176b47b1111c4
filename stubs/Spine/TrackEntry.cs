// Stand-in for the Spine runtime's TrackEntry: one animation queued or playing on a track.
namespace Spine
{
	public class TrackEntry
	{
		public string AnimationName;
		public bool Loop;
		public float Delay;
		public float Duration;
		public float TrackTime;
	}
}
