namespace MelriRia
{
	/// <summary>
	/// A sticky cell of a spin: newly stuck (shouldBecomeSticky) or held from an earlier spin
	/// (shouldChangeSymbolForAnimation). On the last spin of the run every held cell has
	/// shouldEndExperience and the run's line wins in winAmount. The view binds symbol and reelObject.
	/// </summary>
	public class StickySymbolsSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public int column;
		public int row;
		public string symbolName;
		public bool shouldBecomeSticky;
		public bool shouldChangeSymbolForAnimation;
		public bool shouldEndExperience;
		public long winAmount;
		public Symbol symbol;
		public Reel reelObject;

		public StickySymbolsSideExperienceSymbolData(int column, int row, string symbolName, bool shouldBecomeSticky)
		{
			this.column = column;
			this.row = row;
			this.symbolName = symbolName;
			this.shouldBecomeSticky = shouldBecomeSticky;
			shouldChangeSymbolForAnimation = !shouldBecomeSticky;
		}

		public SideExperienceDataType type { get { return SideExperienceDataType.STICKY_SYMBOLS_EXPERIENCE; } }
	}
}
