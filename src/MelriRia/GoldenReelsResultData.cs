/*
 * Result data that ModifyResultSetAfterCalculation attaches to a result set. It holds every
 * simulated golden-reels spin in order and their summed win, tagged as GOLDEN_REELS_DATA.
 */
namespace MelriRia
{
    public class GoldenReelsResultData : ISideExperienceResultData
    {

        public GoldenReelsSideExperience.SpinEvent[] spinEvents;
        public long win;

        public GoldenReelsResultData(GoldenReelsSideExperience.SpinEvent[] spin_events, long win)
        {
            this.spinEvents = spin_events;
            this.win = win;
        }

        public SideExperienceDataType type { get { return SideExperienceDataType.GOLDEN_REELS_DATA; } }

    }

}
