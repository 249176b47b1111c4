namespace MelriRia
{
	/// <summary>
	/// A playing card of the video poker bonus, as its deck (IVideoPokerDeck) deals it.
	/// </summary>
	public class VideoPokerCard
	{
		public VideoPokerCard(eCardsSuit suit, eCardValue value)
		{
			Suit = suit;
			Value = value;
		}

		public eCardsSuit Suit { get; private set; }
		public eCardValue Value { get; private set; }
	}
}
