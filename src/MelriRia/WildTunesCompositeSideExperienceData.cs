/*
 * Defines the records the Wild Tunes bar passes to display code. The per-spin result record
 * carries bonus and machine-count flags, picking results, win value, average bet and bar progress.
 * The per-symbol record either marks a collected symbol for animation or holds the identifiers a
 * sticky wild replaced.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class WildTunesCompositeSideExperienceResultData : ISideExperienceResultData
    {
        public bool setMultiplierPickingBonus;
        public bool setRegularPickingBonus;

        public bool barFilled;

        public bool setOneSystem;
        public bool setTwoSystems;
        public bool setFourSystems;

        public List<int> pickingBonusResults;

        public int bonusMultiplier;

        /// <summary>
        /// Holds either the bar-fill pot payout (machine 0's record) or a picking-bonus reward
        /// (composite record).
        /// </summary>
        public long additionalWinValue;

        public long averageBet;

        public int barGoal;
        public int barCurrentFill;

        /// <summary>
        /// Can run one ahead of the saved fill count, because the filling spin reports the count
        /// before barFilled increments it.
        /// </summary>
        public int numberOfFills;

        public bool isRandomBonus;

        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.WILD_TUNES_EXPERIENCE;
            }
        }
    }

    public class WildTunesCompositeSideExperienceSymbolData : ISideExperienceSymbolData
    {
        public bool shouldAnimate;

        public Symbol symbol;

        public bool isSymbolStickyWild;

        public string originalItemIdentifier;
        public int originalSymbolIdentifier;

        public WildTunesCompositeSideExperienceSymbolData(bool shouldAnimateSymbolCollect)
        {
            this.shouldAnimate = shouldAnimateSymbolCollect;
        }
        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.WILD_TUNES_EXPERIENCE;
            }
        }
    }

}
