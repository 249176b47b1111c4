namespace MelriRia
{
	/// <summary>
	/// A cell of a reel a landed wild spread over, with what it showed before; the view binds symbol and reelObject.
	/// </summary>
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
