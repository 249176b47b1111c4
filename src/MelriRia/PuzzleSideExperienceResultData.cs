/*
 * Result data carrying the puzzle reward computed at completion; the reward is fixed in the
 * constructor.
 */
namespace MelriRia 
{
    public class PuzzleSideExperienceResultData : ISideExperienceResultData
    {
        public PuzzleSideExperienceResultData(long reward)
        {
            this.reward = reward;
        }

        public long reward { get; private set; }

        public SideExperienceDataType type 
        {
            get { 
                return SideExperienceDataType.PUZZLE_EXPERIENCE;
            } 
        }
    }
}
