namespace MelriRia
{
	/// <summary>
	/// A collect symbol cell that spun the reward wheel; the view binds Symbol.
	/// </summary>
	public class RewardFromSymbolSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public RewardFromSymbolSideExperienceSymbolData(string itemIdentifier, int symbolIdentifier)
		{
			ItemIdentifier = itemIdentifier;
			SymbolIdentifier = symbolIdentifier;
		}

		public string ItemIdentifier { get; private set; }
		public int SymbolIdentifier { get; private set; }
		public Symbol Symbol { get; set; }

		public SideExperienceDataType type { get { return SideExperienceDataType.REWARD_FROM_SYMBOL; } }
	}
}
