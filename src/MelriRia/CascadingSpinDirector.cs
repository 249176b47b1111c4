namespace MelriRia
{
	/// <summary>
	/// The spin director of cascade machines: a cascade step is shown as a whole, so reels are
	/// never reported as stoppable one by one and a stop request does nothing.
	/// </summary>
	public class CascadingSpinDirector : SpinDirector
	{
		public override bool IsCurrentReelMoving(int reelIndex)
		{
			return false;
		}

		public override bool canStopAnimationInProgress()
		{
			return false;
		}

		public override void StopReelMovement(int reelIndex, int currentFirstVisibleSymbolOnReel)
		{
		}
	}
}
