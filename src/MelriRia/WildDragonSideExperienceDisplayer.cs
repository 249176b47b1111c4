/*
 * Builds the wild dragon's view. Create loads the machine's WildDragonAnimationController by name
 * and machine tag. Display gathers the bound Symbol views of a WildDragonSideExperienceWin and
 * hands them to that controller. Without a controller the displayer still exists, and each win
 * ends at once through onEnd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Burns the wild dragon's symbols into wilds through the machine's WildDragonAnimationController: the build-up run when the win has build-up symbols, otherwise the burn.
	/// </summary>
	public class WildDragonSideExperienceDisplayer : SideExperienceDisplayerBase
	{
		private WildDragonAnimationController m_AnimationController;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.WILD_DRAGON_WIN; } }

		public static ISideExperienceDisplayer Create(GameObject machine, MachineSettings machineSettings, GameObject background, GameObject symbolsCollection)
		{
			WildDragonSideExperienceDisplayer displayer = new WildDragonSideExperienceDisplayer();
			// The null check covers a machine without this controller; Init and SetMachineSettings
			// are then skipped, and Display falls back to onEnd.
			displayer.m_AnimationController = LoadController<WildDragonAnimationController>("WildDragonExperience", machineSettings.MACHINE_TAG, machine);
			if (displayer.m_AnimationController != null)
			{
				displayer.m_AnimationController.Init(background, symbolsCollection);
				displayer.m_AnimationController.SetMachineSettings(machineSettings);
			}
			return displayer;
		}

		protected override void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			List<Symbol> symbols = new List<Symbol>();
			bool isBuildUp = false;
			// The cast relies on the win being a WildDragonSideExperienceWin, matching
			// sideWinType. A single build-up cell makes the whole list play
			// RunBuildUpBurnAnimation.
			foreach (WildDragonSideExperienceSymbolData data in ((WildDragonSideExperienceWin)win).getSymbolsSideExperienceData())
			{
				symbols.Add(data.symbol);
				isBuildUp |= data.isBuildUp;
			}
			// Here onEnd is called directly, so the spin goes on when there is no controller or no
			// burnt cell.
			if (m_AnimationController == null || symbols.Count == 0)
			{
				onEnd();
				return;
			}
			if (isBuildUp)
			{
				m_AnimationController.RunBuildUpBurnAnimation(symbols, onEnd);
			}
			else
			{
				m_AnimationController.RunSymbolsBurnAnimation(symbols, onEnd);
			}
		}
	}
}
