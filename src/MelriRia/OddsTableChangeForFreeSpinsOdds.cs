/*
 * Odds entry for the odds-table-change type; it returns currentOddsTableId, or null when that id
 * is empty, and Parse reads nothing from the JSON.
 */
namespace MelriRia
{
	public class OddsTableChangeForFreeSpinsOdds : ISideExperienceOdds {
		
		public string currentOddsTableId;
		
		public void Parse(JSONObject jsonObject) {
		}

		public string getOddsUniqueName() {
		    return SideExperienceDataType.ODDS_TABLE_CHANGE_DATA.ToString();
		}

		public SideExperienceDataType getDataType()
		{
			return SideExperienceDataType.ODDS_TABLE_CHANGE_DATA;
		}

		public string getOddsIdentifier() {
			if (string.IsNullOrEmpty (this.currentOddsTableId)) {
				return null;
			} else {
				return this.currentOddsTableId;
			}
	    }
	}
}
