using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Draws a bonus score between minValue and maxValue in steps of denomination, like the bonus score
	/// the spin calculator draws: (10, 120, 600) gives one of 120, 130, ..., 600.
	/// </summary>
	public class BonusScoreGenerator
	{
		private int m_Denomination;
		private int m_MinValue;
		private int m_MaxValue;

		public BonusScoreGenerator(int denomination, int minValue, int maxValue)
		{
			m_Denomination = Mathf.Max(1, denomination);
			m_MinValue = minValue;
			m_MaxValue = maxValue;
		}

		// The lowest score is minValue rounded up to a whole step, so every score splits into steps.
		public int GenerateBonusScore()
		{
			int lowest = (m_MinValue + m_Denomination - 1) / m_Denomination * m_Denomination;
			int steps = Mathf.Max(0, (m_MaxValue - lowest) / m_Denomination);
			return lowest + Random.Range(0, steps + 1) * m_Denomination;
		}
	}
}
