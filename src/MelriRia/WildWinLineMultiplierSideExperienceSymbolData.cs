namespace MelriRia
{
	/// <summary>
	/// A multiplier wild cell and its multiplier, with what it showed before; the view binds symbol.
	/// </summary>
	public class WildWinLineMultiplierSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public int multiplier;
		public string origItemIdentifier;
		public Symbol symbol;

		public WildWinLineMultiplierSideExperienceSymbolData(int multiplier, string origItemIdentifier)
		{
			this.multiplier = multiplier;
			this.origItemIdentifier = origItemIdentifier;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.WILD_LINE_WIN_MULTIPLIER; } }
	}
}
