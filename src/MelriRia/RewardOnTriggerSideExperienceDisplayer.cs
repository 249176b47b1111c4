/*
 * Shows the reward of a reward-on-trigger win. The animation controller is loaded by name for the
 * machine's tag, initialised with the machine GameObject, and then given each win's result data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Shows the reward of a reward-on-trigger win through the machine's IRerwardOnTriggerAnimationController.
	/// </summary>
	public class RewardOnTriggerSideExperienceDisplayer : SideExperienceDisplayerBase
	{
		private IRerwardOnTriggerAnimationController m_AnimationController;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.REWARD_ON_TRIGGER_WIN; } }

		public RewardOnTriggerSideExperienceDisplayer(MachineSettings machineSettings, GameObject machine)
		{
			m_AnimationController = LoadController<IRerwardOnTriggerAnimationController>("RewardOnTriggerAnimator", machineSettings.MACHINE_TAG, machine);
			if (m_AnimationController != null)
			{
				m_AnimationController.init(machine);
			}
		}

		protected override void Display(IWin win, bool isStopSpinPressed, Action onEnd)
		{
			// Without a controller, onEnd runs at once so the win sequence is not held up.
			if (m_AnimationController == null)
			{
				onEnd();
				return;
			}
			// The cast throws InvalidCastException for any other IWin. onEnd is left to the
			// controller to call.
			m_AnimationController.runRewardAnimation(((RewardOnTriggerSideExperienceWin)win).resultData, onEnd);
		}
	}
}
