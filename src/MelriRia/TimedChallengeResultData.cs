/*
 * Carries a timed challenge's state to readers of a ResultSet: the shared challenge object,
 * completion flags and amounts, and two callbacks. In the shown code, startNewChallenge is set
 * only on the initial data, and refreshChallengeAction is invoked from there when the app resumes.
 */
namespace MelriRia
{
    using System;
    public class TimedChallengeResultData : ISideExperienceResultData
    {
        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.TIMED_CHALLENGE_DATA;
            }
        }

        public bool challengeCompleted;
        public long winAmount;
        public Func<TimedChallenge> startNewChallenge;
        public int challengeTimeLeftInSeconds;
        public TimedChallenge challenge;
        public Action<TimedChallenge> refreshChallengeAction;
        public bool completedInTime;
        public long challengePrize;
        public long challengeBonus;
    }
}
