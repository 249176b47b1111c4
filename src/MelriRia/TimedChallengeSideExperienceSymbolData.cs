/*
 * Marks a reel cell that counted toward a collect-symbol timed challenge, tagged as
 * timed-challenge data.
 */
namespace MelriRia
{
    public class TimedChallengeSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.TIMED_CHALLENGE_DATA;
            }
        }
        
        public Symbol symbol;
    }

}
