/*
 * Records what the consecutive wins experience did to one reel cell: the symbol and item
 * identifiers before any change, whether the cell turned wild, whether it is a build-up marker,
 * and which symbols were eligible at that streak.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class ConsecutiveWinsSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public ConsecutiveWinsSideExperienceSymbolData(int origSymbolIdentifier, string origItemIdentifier, List<OddsData.SYMBOLS> availableSymbolToChange,
            bool shouldChange, bool buildUpSymbol = false)
        {
            AvailableSymbolToChange = availableSymbolToChange;
            ShouldChange = shouldChange;
            IsBuildUpSymbol = buildUpSymbol;
            OrigItemIdentifier = origItemIdentifier;
            OrigSymbolIdentifier = origSymbolIdentifier;
        }

        public SideExperienceDataType type { get { return SideExperienceDataType.CONSECUTIVE_WINS; } }

        public int OrigSymbolIdentifier { get; set; }

        public string OrigItemIdentifier { get; set; }

        public Symbol Symbol { get; set; }

        public Reel Reel { get; set; }

        public bool ShouldChange { get; set; }

        public bool IsBuildUpSymbol { get; set; }

        /// <summary>
        /// Null on build-up records; otherwise the same list instance is shared by every record
        /// from one conversion pass.
        /// </summary>
        public List<OddsData.SYMBOLS> AvailableSymbolToChange { get; set; }
    }
}
