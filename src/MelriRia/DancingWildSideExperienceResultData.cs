/*
 * Holds the reel indexes that still carry dancing wilds and the free-spins flag, tagged as dancing
 * wild data.
 */
using System.Collections.Generic;

namespace MelriRia
{
	public sealed class DancingWildSideExperienceResultData : ISideExperienceResultData
	{
		public List<int> activeDancingWildsIndexes;
		public bool isInFreeSpins;
		
		public SideExperienceDataType type
		{
			get { return SideExperienceDataType.DANCINGWILD_DATA; }
		}
	}
}
