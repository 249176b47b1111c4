/*
 * Holds the live state of a challenge: its type, the symbol to collect, progress toward
 * challengeGoal and the seconds left.
 */
namespace MelriRia
{
    public class TimedChallenge
    {
        public eTimedChallengeType challengeType = eTimedChallengeType.COLLECT_SYMBOL;
        public OddsData.SYMBOLS symbolToCollect = OddsData.SYMBOLS.BONUS;
        public int challengeProgress = 0;
        public int challengeGoal;
        public int remainingDuration;
    }

}
