/*
 * Reports a consecutive wins count for one spin or cascade, and whether it happened in free spins,
 * under the CONSECUTIVE_WINS type.
 */
namespace MelriRia
{
    public class ConsecutiveWinsSideExperienceResultData : ISideExperienceResultData
    {
        public ConsecutiveWinsSideExperienceResultData(int winningStreak, bool isInFreeSpins)
        {
            WinningStreak = winningStreak;
            IsInFreeSpins = isInFreeSpins;
        }

        public int WinningStreak { get; set; }
        public bool IsInFreeSpins { get; set; }

        public SideExperienceDataType type { get { return SideExperienceDataType.CONSECUTIVE_WINS; } }
    }
}
