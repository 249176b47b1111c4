/*
 * Plays the animations for the spins of a respin run. Create loads the machine's
 * "RespinExperience" controller and hands it the machine settings. Display picks one of three
 * animator coroutines from the win's respins-left data and passes onEnd through, so the animation
 * decides when the display flow continues.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Runs a respin win through the machine's IRespinAnimator: the first respin runs the experience's
	/// start, a later one gives control back after a delay, the last one runs the end animation.
	/// </summary>
	public class RespinSideExperienceDisplayer : SideExperienceDisplayerBase
	{
		private IRespinAnimator m_Animator;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.RESPIN_WIN; } }

		public static ISideExperienceDisplayer Create(GameObject machine, MachineSettings machineSettings)
		{
			RespinSideExperienceDisplayer displayer = new RespinSideExperienceDisplayer();
			displayer.m_Animator = LoadController<IRespinAnimator>("RespinExperience", machineSettings.MACHINE_TAG, machine);
			if (displayer.m_Animator != null)
			{
				// Settings are set once here, before any Display call.
				displayer.m_Animator.SetMachineSettings(machineSettings, machine);
			}
			return displayer;
		}

		protected override void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			if (m_Animator == null)
			{
				// Without an animator, onEnd runs at once so the display flow does not stall.
				onEnd();
				return;
			}
			RespinSideExperienceWin respinWin = (RespinSideExperienceWin)win;
			RespinsLeftResultData respinsLeft = respinWin.respinsLeft;
			System.Collections.IEnumerator routine;
			// Missing respins-left data and a count of zero both select the end animation. The
			// first-run branch is reached only when a positive count is marked as first.
			if (respinsLeft == null || respinsLeft.NumOfRespinsLeft == 0)
			{
				routine = m_Animator.runEndExperienceAnimation(respinWin.getSymbolsSideExperienceData(), onEnd);
			}
			else if (respinsLeft.IsFirstRespin)
			{
				routine = m_Animator.runFirstRunOfExperience(respinWin, onEnd, respinsLeft.NumOfRespinsLeft);
			}
			else
			{
				routine = m_Animator.delayBeforeGivingBackControl(respinWin.getSymbolsSideExperienceData(), onEnd);
			}
			((MonoBehaviour)m_Animator).StartCoroutine(routine);
		}

		public override void DisplaySideExperienceOnSpinStart(ISpinResult spinResult)
		{
			if (m_Animator != null)
			{
				// Forwarded so the animator can react as each spin starts.
				m_Animator.OnSpinStart();
			}
		}
	}
}
