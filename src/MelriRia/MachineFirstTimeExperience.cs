using System;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Plays the machine's first-time intro once: on the initial state it opens the intro animator
	/// prefab and, when it completes, records that the player saw it. It claims no win.
	/// </summary>
	public class MachineFirstTimeExperience : SideExperienceDisplayerBase
	{
		public static readonly string PREFAB_NAME = "MachineFirstTimeExperience";

		private MachineGUI m_MachineGUI;
		private string m_MachineTag;
		private GameObject m_Machine;
		private bool m_Started;

		public MachineFirstTimeExperience(MachineGUI machineGUI, string machineTag, GameObject machine)
		{
			m_MachineGUI = machineGUI;
			m_MachineTag = machineTag;
			m_Machine = machine;
		}


		public override void DisplayInitialState(ResultSet spinResult)
		{
			Start();
		}

		public override void DisplayInitialState(CompositeResultSet compResultSet)
		{
			Start();
		}

		private void Start()
		{
			if (m_Started)
			{
				return;
			}
			m_Started = true;
			IMachineFirstTimeExperienceAnimator animator = LoadController<IMachineFirstTimeExperienceAnimator>(PREFAB_NAME, m_MachineTag, m_Machine);
			Action onComplete = () => PlayerPreferencesWriter.SetBool(PlayerPreferencesWriter.DID_SEE_FIRST_TIME_EXPERIENCE_KEY, true, null);
			if (animator == null)
			{
				onComplete();
				return;
			}
			animator.SetupAnimator(m_MachineGUI, m_MachineTag, onComplete);
		}
	}
}
