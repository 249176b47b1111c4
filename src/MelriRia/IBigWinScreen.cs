using System;

namespace MelriRia
{
	/// <summary>
	/// A big, mega or ultra win screen: constructed with the win, then shown; it calls onClose when
	/// the player has collected.
	/// </summary>
	public interface IBigWinScreen
	{
		void Construct(BIG_WIN_TYPE bigWinType, float winAmount, string resourceRequestTag, long totalBet, bool isAutoSpin = false);

		void Show(Action onClose);
	}
}
