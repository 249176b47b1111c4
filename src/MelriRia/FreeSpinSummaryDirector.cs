namespace MelriRia
{
	/// <summary>
	/// Counts the free spins as they are played and adds up their wins; when the last one ends, the
	/// summary of the run.
	/// </summary>
	public class FreeSpinSummaryDirector : ISideExperienceDirector
	{
		private bool m_IsInFreeSpins;
		private int m_FreeSpinsPlayed;
		private long m_FreeSpinsWinAmount;

		public IWin getExperienceWinBeforeLineDisplay(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinAfterLines(ISpinResult spinResult)
		{
			return null;
		}

		public IWin getExperienceWinForPosition(ISpinResult spinResult, SideExperienceWinPosition winPosition)
		{
			if (winPosition != SideExperienceWinPosition.BEFORE_SPIN_END)
			{
				return null;
			}
			// Every spin ends once, so this sees each spin once. A spin that leaves free spins to play
			// starts or continues a run; the spins after it are its free spins.
			if (!m_IsInFreeSpins)
			{
				m_IsInFreeSpins = spinResult.freeSpins > 0;
				m_FreeSpinsPlayed = 0;
				m_FreeSpinsWinAmount = 0;
				return null;
			}
			m_FreeSpinsPlayed++;
			m_FreeSpinsWinAmount += spinResult.winAmount;
			if (spinResult.freeSpins > 0)
			{
				return null;
			}
			m_IsInFreeSpins = false;
			return new FreeSpinSummaryWin(m_FreeSpinsPlayed, m_FreeSpinsWinAmount);
		}

		public void addExperienceDataToWin(ISpinResult spinResult, IWin win)
		{
		}

		public bool disableSpinEndLines(ISpinResult spinResult)
		{
			return false;
		}
	}
}
