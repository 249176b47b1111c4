using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Shows the coin rain screen for a coin rain win and ends the win when the screen closes.
	/// </summary>
	public class CoinRainDisplayer : SideExperienceDisplayerBase
	{
		private string m_MachineTag;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.COIN_RAIN_WIN; } }

		public CoinRainDisplayer(string machineTag)
		{
			m_MachineTag = machineTag;
		}

		protected override void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			ShowScreenThen("CoinRainScreen", m_MachineTag, null, onEnd);
		}
	}
}
