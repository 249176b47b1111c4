using TMPro;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The summary screen after a golden treasure pick: the picks' total, the multiplier (its row is
	/// hidden when the multiplier is 0, meaning none applies), the average bet and the coins won.
	/// The caller wires collect.
	/// </summary>
	public class NightOfTheWolfBonusSummary : MonoBehaviour
	{
		public tk2dUIItem collect;
		public TextMeshPro totalText;
		public GameObject multiplierRow;
		public TextMeshPro multiplierText;
		public TextMeshPro averageBetText;
		public TextMeshPro coinsText;

		public void runSummary(int multiplier, long total, long coins, long averageBet)
		{
			totalText.text = Tools.getNumericFormatString(total);
			multiplierRow.SetActive(multiplier > 0);
			multiplierText.text = "X" + multiplier;
			averageBetText.text = Tools.getNumericFormatString(averageBet);
			coinsText.text = Tools.getNumericFormatString(coins);
		}
	}
}
