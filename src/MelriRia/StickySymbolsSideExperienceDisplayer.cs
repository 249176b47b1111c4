/*
 * Loads the machine's "StickySymbolsExperience" controller as the animator and hands it each
 * sticky win's symbol data together with the end callback. Without an animator, wins end at once
 * and spin end does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Makes the sticky symbols of a win stick through the machine's IStickySymbolAnimator.
	/// </summary>
	public class StickySymbolsSideExperienceDisplayer : SideExperienceDisplayerBase
	{
		private IStickySymbolAnimator m_Animator;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.STICKY_SYMBOLS_WIN; } }

		public static ISideExperienceDisplayer Create(GameObject machine, MachineSettings machineSettings)
		{
			StickySymbolsSideExperienceDisplayer displayer = new StickySymbolsSideExperienceDisplayer();
			displayer.m_Animator = LoadController<IStickySymbolAnimator>("StickySymbolsExperience", machineSettings.MACHINE_TAG, machine);
			if (displayer.m_Animator != null)
			{
				displayer.m_Animator.SetMachineSettings(machineSettings);
			}
			return displayer;
		}

		protected override void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			if (m_Animator == null)
			{
				// Calling onEnd here keeps the win sequence from waiting on an animation that
				// can't run.
				onEnd();
				return;
			}
			// The animator gets onEnd and is the one that calls it.
			m_Animator.RunStickySymbolsAnimation(((StickySymbolsSideExperienceWin)win).getSymbolsSideExperienceData(), onEnd);
		}

		public override void DisplaySideExperienceOnSpinEnd()
		{
			if (m_Animator != null)
			{
				m_Animator.OnSpinEnd();
			}
		}
	}
}
