using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The wild line-win multiplier has no art of its own: the multiplied line wins are already in the result, so its win ends at once.
	/// </summary>
	public class WildLineWinMultiplierSideExperienceDisplayer : SideExperienceDisplayerBase
	{
		protected override SIDE_WIN_TYPE? sideWinType { get { return SIDE_WIN_TYPE.WILD_LINE_WIN_MULTIPLIER; } }
	}
}
