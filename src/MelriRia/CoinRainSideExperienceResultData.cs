/*
 * Carries the coin rain prize into a result set; the amount is fixed at construction because its
 * setter is private.
 */
namespace MelriRia
{
    public class CoinRainSideExperienceResultData : ISideExperienceResultData
    {
        public CoinRainSideExperienceResultData(long winAmount)
        {
            this.winAmount = winAmount;
        }

        public long winAmount { get; private set; }

        public SideExperienceDataType type { get { return MelriRia.SideExperienceDataType.COIN_RAIN; } }
    }
}
