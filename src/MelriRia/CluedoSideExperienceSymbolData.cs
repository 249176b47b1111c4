/*
 * Marks a reel cell as a Cluedo character; CluedoSideExperience attaches one per character cell on
 * triggering spins through the parameterless constructor, leaving the private identifier
 * properties at their defaults.
 */
namespace MelriRia
{
    public class CluedoSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public CluedoSideExperienceSymbolData()
        {
        }

        public CluedoSideExperienceSymbolData(string itemIdentifier, OddsData.SYMBOLS symbolIdentifier)
        {
            this.symbolIdentifier = symbolIdentifier;
            this.itemIdentifier = itemIdentifier;
        }

        private OddsData.SYMBOLS symbolIdentifier { get; set; }
        private string itemIdentifier { get; set; }

        public Symbol Symbol { get; set; }
        public Reel Reel { get; set; }


        public SideExperienceDataType type { get { return SideExperienceDataType.CLUEDO; } }
    }
}
