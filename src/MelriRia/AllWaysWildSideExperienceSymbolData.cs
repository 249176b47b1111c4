namespace MelriRia
{
	/// <summary>
	/// A cell of the reel the all ways wild turned wild, with what it showed before; the view binds symbol and reelObject.
	/// </summary>
	public class AllWaysWildSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public string origItemIdentifier;
		public int origSymbolIdentifier;
		public int reelIndex;
		public Symbol symbol;
		public Reel reelObject;

		public AllWaysWildSideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier, int reelIndex)
		{
			this.origItemIdentifier = origItemIdentifier;
			this.origSymbolIdentifier = origSymbolIdentifier;
			this.reelIndex = reelIndex;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.ALL_WAYS_WILD_EXPERIENCE; } }
	}
}
