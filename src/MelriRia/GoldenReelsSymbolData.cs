namespace MelriRia
{
    /// <summary>
    /// Tag attached to a triggering result symbol; ReelGoldenReels fills in the displayed symbol
    /// and its reel.
    /// </summary>
    public class GoldenReelsSymbolData : ISideExperienceSymbolData
    {

        public Symbol symbol;
        public Reel reel;

        public GoldenReelsSymbolData()
        {
        }

        public SideExperienceDataType type { get { return SideExperienceDataType.GOLDEN_REELS_DATA; } }

    }

}
