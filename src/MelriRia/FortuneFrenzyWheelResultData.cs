/*
 * Holds one wheel spin: the slice hit, its multiplier or pick count, the pick values drawn, and
 * the resulting Reward that the generator sums.
 */
using System.Collections.Generic;

namespace MelriRia
{
    public class FortuneFrenzyWheelResultData
    {
        public List<int> PickResults = new List<int>();

        public FortuneFrenzyBonusScoreGenerator.FortuneFrenzyWheelResult BigWheelPrize{ get; set; }
        public int MultiplierReward { get; set; }
        public int Reward { get; set; }
        public int Picks { get; set; }
        public int[] PicksArray { get; set; }

        public void addBonusPickResult(int pickResult)
        {
            PickResults.Add(pickResult);
        }
    }
}
