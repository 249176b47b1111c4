/*
 * Loads the machine's "RespinIndication" controller once, when the displayer is constructed.
 * Display hands the win's respins-left data to that controller, which calls onEnd when it
 * finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Shows how many respins are left through the machine's IRespinsLeftIndicationAnimator.
	/// </summary>
	public class RespinsLeftDisplayer : SideExperienceDisplayerBase
	{
		private IRespinsLeftIndicationAnimator m_Animator;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.RESPIN_LEFT_WIN; } }

		public RespinsLeftDisplayer(string machineTag, GameObject machine)
		{
			m_Animator = LoadController<IRespinsLeftIndicationAnimator>("RespinIndication", machineTag, machine);
		}

		protected override void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			if (m_Animator == null)
			{
				// Without the controller, onEnd is called at once so the flow goes on.
				onEnd();
				return;
			}
			// The cast throws if a win other than RespinsLeftWin reaches this method.
			m_Animator.RunRespinIndicationAnimation(((RespinsLeftWin)win).resultData, onEnd);
		}
	}
}
