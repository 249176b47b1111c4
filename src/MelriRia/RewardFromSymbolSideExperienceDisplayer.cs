/*
 * Plays the reward wheel for a reward-from-symbol win. The animator is loaded once, when the
 * displayer is built, and is then handed each win's cells and result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Spins the pay wheel of a reward-from-symbol win through the machine's IRewardFromSymbolAnimator.
	/// </summary>
	public class RewardFromSymbolSideExperienceDisplayer : SideExperienceDisplayerBase
	{
		private IRewardFromSymbolAnimator m_Animator;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.REWARD_FROM_SYMBOL_WIN; } }

		public RewardFromSymbolSideExperienceDisplayer(string machineTag, GameObject machine)
		{
			m_Animator = LoadController<IRewardFromSymbolAnimator>("RewardFromSymbolSideExperienceAnimator", machineTag, machine);
			if (m_Animator != null)
			{
				m_Animator.init(machineTag);
			}
		}

		protected override void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			// Without a loaded animator, onEnd runs at once so the win sequence still moves on.
			if (m_Animator == null)
			{
				onEnd();
				return;
			}
			// Any IWin other than RewardFromSymbolSideExperienceWin makes this cast throw
			// InvalidCastException.
			RewardFromSymbolSideExperienceWin rewardWin = (RewardFromSymbolSideExperienceWin)win;
			// onEnd goes to the animator, so finishing the display is left to it.
			m_Animator.StartAnimation(rewardWin.symbolsData, rewardWin.resultData, onEnd);
		}
	}
}
