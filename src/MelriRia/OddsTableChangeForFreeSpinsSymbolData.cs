/*
 * Symbol data recording which free-spins odds table was picked; the table is set in the
 * constructor and has only a private setter afterwards.
 */
namespace MelriRia 
{
	public class OddsTableChangeForFreeSpinsSymbolData : ISideExperienceSymbolData 
	{
		public OddsTableChangeForFreeSpinsSymbolData(OddsTableFreeSpinsDefinition pickedTable) 
		{ 
			this.pickedTable = pickedTable;
		}
		
		public OddsTableFreeSpinsDefinition pickedTable { 
			get; 
			private set;
		}

		public SideExperienceDataType type { 
			get { 
				return SideExperienceDataType.ODDS_TABLE_CHANGE_DATA;
			} 
		}
	}
}
