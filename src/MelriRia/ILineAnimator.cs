/*
 * The contract the spin display drives to draw pay lines and win squares over the reels, run
 * per-line symbol animations and scatter build-ups, and play the classic machine's pay table blink
 * and coin shower.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Draws the pay lines and win squares over the reels and plays the line-related effects.
	/// </summary>
	public interface ILineAnimator
	{
		event Action<WinningSymbolsCombination> onLineShown;

		bool isDuringAnimation { get; }

		void clearLine();

		void ClearData();

		void showActiveLines(int numberOfActiveLines, float duration);

		void showAllLines(List<WinningSymbolsCombination> lineWins, float duration);

		void showLineWithSquares(WinningSymbolsCombination lineWin, bool shouldDrawLine = true);

		/// <summary>
		/// Returns coroutines instead of starting them, so nothing animates until the caller runs
		/// them.
		/// </summary>
		List<IEnumerator> showAnimationForLineWin(WinningSymbolsCombination lineWin, SymbolAnimationEvents animationEvent);

		void finishLineAminationNow();

		void ExecuteScatterBuildUpAnimation(int reelNumber, int scatterStage, float duration);

		void stopPreviousBuildup();

		void BlinkPayTable(float duration, SpinDirector spinDirector);

		void ShootCoinsFromClassicMachine(float duration, SpinDirector spinDirector, bool shouldPlaySound);
	}
}
