using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Places the Cluedo animation controller prefab on the machine and keeps the configuration and
	/// spin button it is given; a Cluedo win has no animation here and ends at once with its amount.
	/// </summary>
	public class CluedoSideExperienceDisplayer : SideExperienceDisplayerBase
	{
		private CluedoSideExperienceConfiguration m_Configuration;
		private SpinButton m_SpinButton;
		private GameObject m_AnimationController;

		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.CLUEDU_WIN; } }

		public CluedoSideExperienceDisplayer(CluedoSideExperienceConfiguration configuration, string machineTag, GameObject machine, SpinButton spinButton)
		{
			m_Configuration = configuration;
			m_SpinButton = spinButton;
			m_AnimationController = LoadExperienceObject("CluedoAnimationController", machineTag, machine);
		}
	}
}
