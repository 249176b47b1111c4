/*
 * Draws a bonus outcome ahead of display and keeps every wheel result since the last Reset.
 * GenerateBonusScore picks a weighted big-wheel slice and adds a multiplier, a pick total or a
 * fixed reward. It appends the result and returns the sum of all stored rewards; a zero multiplier
 * records the slice and draws again. getBonusResultData and getBonusReportParameters then read the
 * stored results, and Reset must run before the next round.
 */
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class FortuneFrenzyBonusScoreGenerator : AbstractFixedOptionScoreGenerator
    {
        private List<FortuneFrenzyWheelResultData> m_WheelResultsList;

       long JackpotWinAmount = 0L;

        long Bonus = 0L;

        public enum eFortuneFrenzyRewardType
        {
            REGULAR,
            MINOR,
            MINI,
            MAJOR,
            GRAND,
            BONUS,
        }

        /// <summary>
        /// One big-wheel slice. Weight is its draw weight, and RewardIndex is its position, which
        /// the displayer uses as the stop index on its 16-slice wheel of 22.5 degrees per slice.
        /// </summary>
        public class FortuneFrenzyWheelResult : IWeightedProperty
        {
            public FortuneFrenzyWheelResult(int odds, eFortuneFrenzyRewardType type, long reward, int index)
            {
                Weight = odds;
                Type = type;
                Reward = reward;
                RewardIndex = index;
            }

            public int Weight { get; private set; }
            public eFortuneFrenzyRewardType Type { get; private set; }
            public long Reward { get; private set; }
            public int RewardIndex { get; private set; }
        }

        private int[] m_MultiplierValues;
        private int[] m_MultiplierWeights;
        private int[] m_PicksValues;
        private int[] m_PicksWeights;

        private FortuneFrenzyWheelResult[] wheelRerwards;
        private Dictionary<string, string> reportParams;

        public FortuneFrenzyBonusScoreGenerator()
        {
            SetDefaultOdds();
        }

        void SetDefaultOdds()
        {
            m_WheelResultsList = new List<FortuneFrenzyWheelResultData>();

            // Order matters: entry i has RewardIndex i and becomes slice i of the displayed wheel.
            // The weights total 5499; GRAND has weight 1, and the four BONUS entries have 3444
            // together.
            wheelRerwards = new FortuneFrenzyWheelResult[]
            {
                new FortuneFrenzyWheelResult(15, eFortuneFrenzyRewardType.MINI, JackpotWinAmount, 0),
                new FortuneFrenzyWheelResult(300, eFortuneFrenzyRewardType.REGULAR, 450L, 1),
                new FortuneFrenzyWheelResult(900, eFortuneFrenzyRewardType.BONUS, Bonus, 2),
                new FortuneFrenzyWheelResult(180, eFortuneFrenzyRewardType.REGULAR, 700L, 3),
                new FortuneFrenzyWheelResult(1, eFortuneFrenzyRewardType.GRAND, JackpotWinAmount, 4),
                new FortuneFrenzyWheelResult(400, eFortuneFrenzyRewardType.REGULAR, 175L, 5),
                new FortuneFrenzyWheelResult(1020, eFortuneFrenzyRewardType.BONUS, Bonus, 6),
                new FortuneFrenzyWheelResult(240, eFortuneFrenzyRewardType.REGULAR, 250L, 7),
                new FortuneFrenzyWheelResult(6, eFortuneFrenzyRewardType.MAJOR, JackpotWinAmount, 8),
                new FortuneFrenzyWheelResult(240, eFortuneFrenzyRewardType.REGULAR, 400L, 9),
                new FortuneFrenzyWheelResult(924, eFortuneFrenzyRewardType.BONUS, 0L, 10),
                new FortuneFrenzyWheelResult(200, eFortuneFrenzyRewardType.REGULAR, 300L, 11),
                new FortuneFrenzyWheelResult(9, eFortuneFrenzyRewardType.MINOR, JackpotWinAmount, 12),
                new FortuneFrenzyWheelResult(200, eFortuneFrenzyRewardType.REGULAR, 500L, 13),
                new FortuneFrenzyWheelResult(600, eFortuneFrenzyRewardType.BONUS, 0L, 14),
                new FortuneFrenzyWheelResult(264, eFortuneFrenzyRewardType.REGULAR, 200L, 15),
            };

            // Parallel arrays: value i is drawn with weight i, out of a total of 22. A value of 0
            // means respin, which the displayer shows as RESPIN.
            m_MultiplierValues = new int[]{ 2, 3, 4, 5, 0};
            m_MultiplierWeights = new int[] { 5, 8, 3, 4, 2};

            // Pick counts for a BONUS result, parallel to their weights, which total 25.
            m_PicksValues = new int[] { 20,30,40,50,100 };
            m_PicksWeights = new int[] { 5, 6, 6, 5, 3 };

            reportParams = new Dictionary<string, string>();
        }

        public override int GenerateBonusScore()
        {
            FortuneFrenzyWheelResultData wheelResultData = new FortuneFrenzyWheelResultData();
            FortuneFrenzyWheelResult bigWheelReward = Tools.getRandomProperty(wheelRerwards);
            wheelResultData.BigWheelPrize = bigWheelReward;

            if (bigWheelReward.Type == eFortuneFrenzyRewardType.REGULAR)
            {
                int randomMultiplierIndex = Tools.getRandomIndexFromWeightsArray(m_MultiplierWeights);
                wheelResultData.MultiplierReward = m_MultiplierValues[randomMultiplierIndex];

                // Respin: the unmultiplied slice value is kept, for example 450 from the 450
                // slice, and the recursive draw appends further results. Its return already
                // includes this one through getTotalScore.
                if (wheelResultData.MultiplierReward == 0)
                {
                    wheelResultData.Reward = (int)wheelResultData.BigWheelPrize.Reward;
                    m_WheelResultsList.Add(wheelResultData);
                    return GenerateBonusScore();
                }

                // Multiplies in long and then casts to int, for example 700 × 5 = 3500.
                wheelResultData.Reward = (int)(bigWheelReward.Reward * m_MultiplierValues[randomMultiplierIndex]);
                m_WheelResultsList.Add(wheelResultData);
                return getTotalScore();
            }
                else if (bigWheelReward.Type == eFortuneFrenzyRewardType.BONUS)
            {
                // randomMultiplierIndex here indexes the picks arrays. PicksArray refers to
                // m_PicksValues itself rather than to a copy.
                int randomMultiplierIndex = Tools.getRandomIndexFromWeightsArray(m_PicksWeights);
                wheelResultData.PicksArray = m_PicksValues;
                wheelResultData.Picks = m_PicksValues[randomMultiplierIndex];
                int bonusPrize = 0;

                // Each pick draws independently from these values, whose weights total 26; 20
                // picks that all land on 10 give a Reward of 200.
                int[] pickWheelValues = new int[] { 10,20,40,75,100,300 };
                int[] pickWheelWeights = new int[] { 4, 8, 5, 5, 3, 1 };

                for (int i = 0; i < m_PicksValues[randomMultiplierIndex]; i++)
                {
                    int index = Tools.getRandomIndexFromWeightsArray(pickWheelWeights);
                    wheelResultData.addBonusPickResult(pickWheelValues[index]);
                    bonusPrize += pickWheelValues[index];
                }
                wheelResultData.Reward = bonusPrize;
                m_WheelResultsList.Add(wheelResultData);

                return getTotalScore();
            }
            else
            {
                // Jackpot types (MINI, MINOR, MAJOR, GRAND) take the slice's stored Reward
                // unchanged.
                wheelResultData.Reward = (int)bigWheelReward.Reward;
                m_WheelResultsList.Add(wheelResultData);
                return getTotalScore();
            }
        }

        int getTotalScore()
        {
            // Sums every stored result, earlier respins included, so the value grows across calls
            // until Reset.
            int totalScore = 0;

            foreach (var result in m_WheelResultsList)
            {
                totalScore += result.Reward;
            }

            return totalScore;
        }

        public override IBonusResultData getBonusResultData()
        {
            // The result list is copied into a new List, so a later Reset does not empty it; the
            // reward and multiplier arrays are shared references.
            return new FortuneFrenzyBonusResultData
            {
                WheelResultsList = new List<FortuneFrenzyWheelResultData>(m_WheelResultsList),
                WheelRewards = wheelRerwards,
                MultiplierValues = m_MultiplierValues
            };
        }

        public override Dictionary<string, string> getBonusReportParameters()
        {
            // Reports the type of the last stored result, which is the final spin after any
            // respins. Dictionary.Add throws if "type" is already present, so a second call needs
            // a Reset in between; with no results, the index is -1 and the call throws.
            reportParams.Add("type", m_WheelResultsList[m_WheelResultsList.Count - 1].BigWheelPrize.Type.ToString());
            return new Dictionary<string, string>(this.reportParams);
        }

        public override void Reset()
        {
            m_WheelResultsList.Clear();
            reportParams.Clear();
        }
    }
}
