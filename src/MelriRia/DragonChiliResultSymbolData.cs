/*
 * Links a chili symbol to the reel it was found on. The fixed DRAGON_CHILI type is what the
 * director filters on to collect these entries.
 */
namespace MelriRia
{
	public class DragonChiliResultSymbolData : ISideExperienceSymbolData
	{
		public DragonChiliResultSymbolData(Symbol ChiliSymbol, int reelIndex)
		{
			this.ChiliSymbol = ChiliSymbol;
			this.reelIndex = reelIndex;
		}

		/// <summary>
		/// Gets the chili symbol.
		/// </summary>
		/// <value>
		/// The symbol.
		/// </value>
		public Symbol ChiliSymbol { get; private set; }

		public int reelIndex { get; private set; }

    public SideExperienceDataType type
		{
			get
			{
				return SideExperienceDataType.DRAGON_CHILI;
			}
		}
	}
}
