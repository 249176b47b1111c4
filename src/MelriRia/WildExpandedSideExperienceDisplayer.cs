/*
 * Builds the expanded-wilds view. Create loads the machine's controller and passes it the
 * settings, and Display hands it the win's cells. At each spin start, resetAnimations gives the
 * controller a chance to clear the previous spin's expanded wilds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Expands the wilds of an expanded-wilds win through the machine's WildExpandedAnimationControllerBase.
	/// </summary>
	public class WildExpandedSideExperienceDisplayer : SideExperienceDisplayerBase
	{
		private WildExpandedAnimationControllerBase m_AnimationController;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.EXPANDED_WILDS_WIN; } }

		public static ISideExperienceDisplayer Create(GameObject machine, MachineSettings machineSettings)
		{
			WildExpandedSideExperienceDisplayer displayer = new WildExpandedSideExperienceDisplayer();
			displayer.m_AnimationController = LoadController<WildExpandedAnimationControllerBase>("ExpandedWildsExperience", machineSettings.MACHINE_TAG, machine);
			if (displayer.m_AnimationController != null)
			{
				displayer.m_AnimationController.SetMachineSettings(machineSettings);
			}
			return displayer;
		}

		protected override void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			// Without a controller the win ends at once and the spin goes on.
			if (m_AnimationController == null)
			{
				onEnd();
				return;
			}
			// The win's list is passed as it is, not copied, and the controller is left to call
			// onEnd.
			m_AnimationController.RunExpandedWildsAnimation(((WildExpandedSideExperienceWin)win).symbolsData, onEnd);
		}

		public override void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
			// Runs at every spin start, whether or not this spin expands wilds.
			if (m_AnimationController != null)
			{
				m_AnimationController.resetAnimations();
			}
		}
	}
}
