/*
 * Create loads the machine's jumping-wilds animation controller. Display then plays that
 * controller's spin-end event and, after it, the post-transform event, calling onEnd once both are
 * done. Without a controller the display ends at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Plays the jumping wilds' spin-end jump and the symbols' transform through the machine's IJumpingWildsSideExperienceAnimationController.
	/// </summary>
	public class JumpingWildsSideExperienceDisplayer : SideExperienceDisplayerBase
	{
		public static readonly string ANIMATION_CONTROLLER_PREFAB_NAME = "JumpingWildsExperience";

		private IJumpingWildsSideExperienceAnimationController m_AnimationController;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.JUMPING_WILDS_WIN; } }

		public static ISideExperienceDisplayer Create(GameObject machine, MachineSettings machineSettings)
		{
			JumpingWildsSideExperienceDisplayer displayer = new JumpingWildsSideExperienceDisplayer();
			displayer.m_AnimationController = LoadController<IJumpingWildsSideExperienceAnimationController>(ANIMATION_CONTROLLER_PREFAB_NAME, machineSettings.MACHINE_TAG, machine);
			return displayer;
		}

		protected override void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			// When no controller was loaded, onEnd still runs, so the sequence waiting on this
			// displayer goes on.
			if (m_AnimationController == null)
			{
				onEnd();
				return;
			}
			JumpingWildsSideExperienceWin jumpingWin = (JumpingWildsSideExperienceWin)win;
			RunThen(m_AnimationController, JumpAndTransform(jumpingWin), onEnd);
		}

		/// <summary>
		/// Yielding each event in turn makes the symbols' transform wait until the jump has
		/// finished.
		/// </summary>
		private System.Collections.IEnumerator JumpAndTransform(JumpingWildsSideExperienceWin win)
		{
			yield return m_AnimationController.SpinEndEvent(win);
			yield return m_AnimationController.PostSymbolsTransformedEvent(win);
		}
	}
}
