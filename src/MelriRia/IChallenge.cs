using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// A trail challenge's progress rule: each spin hook may add to accumulated; the challenge is
	/// complete once accumulated reaches its target.
	/// </summary>
	public interface IChallenge
	{
		int accumulated { get; set; }
		bool IsChallengeComplete { get; }
		void handleSpinAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet);
		void HandleSpinResultAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols);
		void handleSpinResultOnFlyingSackEnd(ISpinResult spinResult);
		void handleSpinResultOnBonusEnd(ISpinResult spinResult);
	}
}
