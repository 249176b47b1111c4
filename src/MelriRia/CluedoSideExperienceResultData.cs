/*
 * Carries one Cluedo outcome into a result set: won, over, the amount paid, and whether the record
 * marks the start of a game.
 */
namespace MelriRia
{
    public class CluedoSideExperienceResultData : ISideExperienceResultData
    {
        public CluedoSideExperienceResultData(bool isWon, bool isGameOver, long winAmount, bool isNewGame)
        {
            this.isWon = isWon;
            this.isGameOver = isGameOver;
            this.winAmount = winAmount;
            this.isNewGame = isNewGame;
        }

        public bool isGameOver { get; set; }
        public bool isWon { get; set; }
        public long winAmount { get; set; }
        /// <summary>
        /// True only on the record added when a trigger starts a game.
        /// </summary>
        public bool isNewGame { get; set; }

        public SideExperienceDataType type { get { return SideExperienceDataType.CLUEDO; } }
    }
}
