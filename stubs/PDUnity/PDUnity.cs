// Stand-in for the Particle Designer player (SeventyOneSquared.PDUnity): an emitter that is playing or stopped; nothing is drawn.
namespace SeventyOneSquared
{
	public class PDUnity : UnityEngine.MonoBehaviour
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
