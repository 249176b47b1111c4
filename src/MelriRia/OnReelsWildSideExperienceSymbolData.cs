namespace MelriRia
{
	public class OnReelsWildSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public string origItemIdentifier;
		public int origSymbolIdentifier;
		public int reelIndex;
		public Symbol symbol;
		public Reel reelObject;

		public OnReelsWildSideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier, int reelIndex)
		{
			this.origItemIdentifier = origItemIdentifier;
			this.origSymbolIdentifier = origSymbolIdentifier;
			this.reelIndex = reelIndex;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.ON_REELS_WILD; } }
	}
}
