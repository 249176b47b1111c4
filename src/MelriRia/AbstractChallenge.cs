using System.Collections.Generic;

namespace MelriRia
{
	/// <summary>
	/// Shared part of the challenges: progress and target live in the progression data, and each
	/// challenge overrides only the spin hooks its rule counts.
	/// </summary>
	public abstract class AbstractChallenge : IChallenge
	{
		protected ChallengeProgressionData m_Data;

		protected AbstractChallenge(int target, ChallengeProgressionData data)
		{
			m_Data = data;
			m_Data.target = target;
		}

		public int accumulated
		{
			get { return m_Data.accumulated; }
			set
			{
				m_Data.accumulated = value;
				m_Data.isChallengeComplete = value >= m_Data.target;
			}
		}

		public bool IsChallengeComplete { get { return m_Data.isChallengeComplete; } }

		public virtual void handleSpinAfterCalculation(ResultSet resultSet, long spentTotalBet, bool stickyWilds, long winAmount, long totalBet) { }
		public virtual void HandleSpinResultAfterCascade(ResultSet resultSet, List<ResultSymbolData> cascadedSymbols) { }
		public virtual void handleSpinResultOnFlyingSackEnd(ISpinResult spinResult) { }
		public virtual void handleSpinResultOnBonusEnd(ISpinResult spinResult) { }
	}
}
