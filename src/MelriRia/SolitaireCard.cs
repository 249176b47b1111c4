namespace MelriRia
{
	/// <summary>
	/// A playing card of the solitaire bonus: colour, suit and value.
	/// </summary>
	public class SolitaireCard
	{
		public SolitaireCard(eCardsColor color, eCardsSuit suit, eCardValue value)
		{
			CardColor = color;
			Suit = suit;
			CardValue = value;
		}

		public eCardsColor CardColor { get; private set; }
		public eCardsSuit Suit { get; private set; }
		public eCardValue CardValue { get; private set; }
	}
}
