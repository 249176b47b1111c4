/*
 * Per-symbol dancing wild record holding a previous symbol number and a Symbol.
 */
namespace MelriRia
{
	public sealed class DancingWildSideExperienceSymbolData : ISideExperienceSymbolData
	{
		public SideExperienceDataType type
		{
			get { return SideExperienceDataType.DANCINGWILD_DATA; }
		}
		
		public int previousSymbol;
		public Symbol symbol;
	}
}
