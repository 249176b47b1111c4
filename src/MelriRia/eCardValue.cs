namespace MelriRia
{
	/// <summary>
	/// Value of a playing card: ACE to KING are 1 to 13, NONE (0) is below the ace.
	/// </summary>
	public enum eCardValue
	{
		NONE = 0,
		ACE = 1,
		TWO,
		THREE,
		FOUR,
		FIVE,
		SIX,
		SEVEN,
		EIGHT,
		NINE,
		TEN,
		JACK,
		QUEEN,
		KING,
	}
}
