/*
 * Attaches a ResultSymbolData to a cell under the SCATTER_CHANGE_REEL_EXPERIENCE type; the
 * constructor leaves the public symbol and reel fields null.
 */
using UnityEngine;

namespace MelriRia
{
    public class ConstReelsChangedDuringFreeSpinsSymbolData : ISideExperienceSymbolData
    {
        public ResultSymbolData resultSymbolData;
        public Symbol symbol;
        public Reel reel;

        public ConstReelsChangedDuringFreeSpinsSymbolData(ResultSymbolData resultSymbolData)
        {
            this.resultSymbolData = resultSymbolData;
        }

        public SideExperienceDataType type
        {
            get { return SideExperienceDataType.SCATTER_CHANGE_REEL_EXPERIENCE; }
        }
    }
}
