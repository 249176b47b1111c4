/*
 * Per-spin bar state attached to the result set: collect value and symbol count, plus the reward,
 * picks and multiplier that are set on a completion spin.
 */
namespace MelriRia
{
	using UnityEngine;

	public class NightOfTheWolfSideExperienceResultData : ISideExperienceResultData
	{
		public bool isLastFreeSpin = false;
		public float collectValue = 0.0f;
		public int barProgression = 0;
		public long spinReward = 0;
		public int numberOfPicks = 0;
		public int pickingMultiplier = 0;
		public bool shouldDisableBar = false;
		
		public SideExperienceDataType type 
		{
			get { return SideExperienceDataType.NIGHT_OF_THE_WOLF; }
		}
	}
}
