using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The wolf picking bonus: the player makes the given number of picks, each pick reveals a coin
	/// value of the collected bar; then the summary shows the total times the multiplier and its
	/// collect button closes the bonus screen.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class NightOfTheWolfPickingGame : MonoBehaviour
	{
		public tk2dUIItem[] pickItems;
		public TMPro.TextMeshPro[] pickTexts;
		public NightOfTheWolfBonusSummary summary;
		public long averageBet;

		private int m_PicksLeft;
		private int m_Multiplier;
		private float m_BarCoinValue;
		private long m_Total;
		private readonly List<tk2dUIItem> m_Picked = new List<tk2dUIItem>();

		public void runPickingGameLoop(int picks, int multiplier, float barCoinValue)
		{
			m_PicksLeft = picks;
			m_Multiplier = multiplier;
			m_BarCoinValue = barCoinValue;
			m_Total = 0;
			foreach (tk2dUIItem item in pickItems)
			{
				item.OnClickUIItem += OnPick;
			}
			if (m_PicksLeft <= 0)
			{
				ShowSummary();
			}
		}

		private void OnPick(tk2dUIItem item)
		{
			if (m_PicksLeft <= 0 || m_Picked.Contains(item))
			{
				return;
			}
			m_Picked.Add(item);
			long value = (long)Mathf.Ceil(m_BarCoinValue * Random.Range(1, 4));
			m_Total += value;
			int index = System.Array.IndexOf(pickItems, item);
			if (pickTexts != null && index < pickTexts.Length)
			{
				pickTexts[index].text = Tools.getNumericFormatString(value);
			}
			m_PicksLeft--;
			if (m_PicksLeft == 0)
			{
				ShowSummary();
			}
		}

		private void ShowSummary()
		{
			summary.gameObject.SetActive(true);
			summary.runSummary(m_Multiplier, m_Total * m_Multiplier, m_Total, averageBet);
			summary.collect.OnClick += () => GetComponent<Screen>().Close();
		}
	}
}
