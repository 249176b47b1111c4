/*
 * Shows the GENIE_WIN side win by collecting the Symbol of each changed cell and handing the list
 * to an animation controller loaded for the machine. Create builds the displayer, loads the
 * controller and sets it up with the machine settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Turns the genie's chosen symbols into wilds through the machine's IGenieAnimationController.
	/// </summary>
	public class GenieSideExperienceDisplayer : SideExperienceDisplayerBase
	{
		private IGenieAnimationController m_AnimationController;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.GENIE_WIN; } }

		public static ISideExperienceDisplayer Create(GameObject machine, MachineSettings machineSettings)
		{
			GenieSideExperienceDisplayer displayer = new GenieSideExperienceDisplayer();
			displayer.m_AnimationController = LoadController<IGenieAnimationController>("GenieSideExperience", machineSettings.MACHINE_TAG, machine);
			if (displayer.m_AnimationController != null)
			{
				displayer.m_AnimationController.SetupGenie(machineSettings);
			}
			return displayer;
		}

		protected override void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			List<Symbol> symbols = new List<Symbol>();
			foreach (GenieSideExperienceSymbolData data in ((GenieSideExperienceWin)win).symbolsData)
			{
				symbols.Add(data.symbol);
			}
			// With no controller or no records, the display ends at once through onEnd.
			if (m_AnimationController == null || symbols.Count == 0)
			{
				onEnd();
				return;
			}
			m_AnimationController.RunGenieAnimation(symbols, symbols, onEnd);
		}
	}
}
