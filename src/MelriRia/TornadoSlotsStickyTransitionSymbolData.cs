namespace MelriRia
{
	/// <summary>
	/// Marks a lightning cell that turned into its sticky version; the view binds symbol.
	/// </summary>
	public class TornadoSlotsStickyTransitionSymbolData : ISideExperienceSymbolData
	{
		public Symbol symbol;

		public SideExperienceDataType type { get { return SideExperienceDataType.TORNADO_STICKY_DATA; } }
	}
}
