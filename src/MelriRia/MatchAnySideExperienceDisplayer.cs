/*
 * Built through Create, which loads the machine's match-any controller prefab and passes it the
 * machine settings. Display then hands the win's cell data to the controller along with the
 * completion callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Shows a match-any win through the machine's MatchAnyAnimationController.
	/// </summary>
	public class MatchAnySideExperienceDisplayer : SideExperienceDisplayerBase
	{
		private MatchAnyAnimationController m_AnimationController;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.MATCH_ANY_WIN; } }

		public static ISideExperienceDisplayer Create(GameObject machine, MachineSettings machineSettings)
		{
			MatchAnySideExperienceDisplayer displayer = new MatchAnySideExperienceDisplayer();
			displayer.m_AnimationController = LoadController<MatchAnyAnimationController>("MatchAnyExperience", machineSettings.MACHINE_TAG, machine);
			if (displayer.m_AnimationController != null)
			{
				displayer.m_AnimationController.SetMachineSettings(machineSettings);
			}
			return displayer;
		}

		protected override void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			// With no controller loaded the callback still runs at once, so the display sequence
			// is not left waiting.
			if (m_AnimationController == null)
			{
				onEnd();
				return;
			}
			m_AnimationController.RunMatchAnyAnimation(((MatchAnySideExperienceWin)win).symbolsData, onEnd);
		}
	}
}
