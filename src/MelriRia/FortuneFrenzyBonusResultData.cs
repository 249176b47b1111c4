/*
 * Carries one bonus round's outcome from the score generator to the bonus screen: each wheel spin
 * result, the wheel's slice table and the multiplier values.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class FortuneFrenzyBonusResultData : IBonusResultData
    {
        public eBonusResultDataType Type
        {
            get { return eBonusResultDataType.FRENZY_BONUS_RESULT_DATA; }
        }

        public List<FortuneFrenzyWheelResultData> WheelResultsList { get; set; }
        public FortuneFrenzyBonusScoreGenerator.FortuneFrenzyWheelResult[] WheelRewards { get; set; }
        public int[] MultiplierValues { get; set; }
    }
}
