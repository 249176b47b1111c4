namespace MelriRia.Bonuses
{
    /// <summary>
    /// One result of the six-card bonus: the amount a SCORE card adds (0 for AGAIN and END) and its type.
    /// </summary>
    public class CardData
    {
        public CardData(int winAmount, CardType type)
        {
            this.winAmount = winAmount;
            this.type = type;
        }

        public int winAmount { get; private set; }
        public CardType type { get; private set; }
    }
}
