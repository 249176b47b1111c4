/*
 * Displays the SCATTER_CHANGE_REEL_WIN side win by handing the win's symbol data to an animation
 * controller loaded for the machine. Create builds the displayer, loads the controller and gives
 * it the machine settings. When no controller is found, the display ends at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Shows the const reels changed during free spins through the machine's IConstReelsChangedSideExperienceAnimationController.
	/// </summary>
	public class FreeSpinsConstReelChangeDisplayer : SideExperienceDisplayerBase
	{
		private IConstReelsChangedSideExperienceAnimationController m_AnimationController;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.SCATTER_CHANGE_REEL_WIN; } }

		public static ISideExperienceDisplayer Create(GameObject machine, MachineSettings machineSettings)
		{
			FreeSpinsConstReelChangeDisplayer displayer = new FreeSpinsConstReelChangeDisplayer();
			displayer.m_AnimationController = LoadController<IConstReelsChangedSideExperienceAnimationController>("FreeSpinsConstReelSideExprience", machineSettings.MACHINE_TAG, machine);
			if (displayer.m_AnimationController != null)
			{
				displayer.m_AnimationController.SetMachineSettings(machineSettings);
			}
			return displayer;
		}

		protected override void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			if (m_AnimationController == null)
			{
				onEnd();
				return;
			}
			// The win is cast to ConstReelsChangedDuringFreeSpinsSideExperienceWin, and onEnd is
			// handed to the controller so the animation can finish the display.
			m_AnimationController.RunWildAnimation(((ConstReelsChangedDuringFreeSpinsSideExperienceWin)win).getSymbolsSideExperienceData(), onEnd);
		}
	}
}
