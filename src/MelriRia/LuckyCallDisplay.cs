using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Shows the lucky call screen with the win and ends the win when the screen closes.
	/// </summary>
	public class LuckyCallDisplay : SideExperienceDisplayerBase
	{
		private Player m_Player;
		private string m_MachineTag;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.LUCKY_CALL; } }

		public LuckyCallDisplay(Player player, string machineTag)
		{
			m_Player = player;
			m_MachineTag = machineTag;
		}

		protected override void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			if (ResourceManager.sharedManager.LoadPrefab(LuckyCallScreen.PREFAB_NAME, m_MachineTag) == null)
			{
				onEnd();
				return;
			}
			Screen screen = LuckyCallScreen.Create(win.getWinAmount(), m_MachineTag, m_Player);
			screen.onClose += (Screen _screen) => onEnd();
		}
	}
}
