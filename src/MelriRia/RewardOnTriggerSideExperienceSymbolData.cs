/*
 * Holds, as reel and row indices, one cell where the trigger symbol is held.
 */
namespace MelriRia
{
	/// <summary>
	/// A cell the trigger symbol is held on.
	/// </summary>
	public class RewardOnTriggerSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public RewardOnTriggerSideExperienceSymbolData(int reelIndex, int rowIndex)
		{
			ReelIndex = reelIndex;
			RowIndex = rowIndex;
		}

		public int ReelIndex { get; private set; }
		public int RowIndex { get; private set; }
		/// <summary>
		/// Symbol and Reel stay null until something assigns them.
		/// </summary>
		public Symbol Symbol { get; set; }
		public Reel Reel { get; set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.REWARD_ON_TRIGGER; } }
	}
}
