namespace MelriRia
{
	/// <summary>
	/// A machine decoration (lights, frames) that animates at the spin director's display steps.
	/// </summary>
	public interface IEntryPointsAnimator
	{
		bool ShouldAnimateOnScatterSpin { get; }

		void onWinCoroutineStart();

		void beforeAllLinesShow();

		void runWinLinesAnimation(ISpinResult spinResult);

		void resetEntryPointsData();

		void runBonusWinAnimation();

		void runJackpotWinAnimation();

		void runBigWinAnimation(IWin win);

		void runScatterWinAnimation();

		void runScatterSpinAnimation();
	}
}
