namespace MelriRia {
	/// <summary>
	/// What a win shown by the spin director is; Machine.onWin switches on it.
	/// </summary>
	public enum WIN_TYPE {
		LINE,
		SCATTER,
		BONUS,
		JACKPOT,
		MYSTERY_BOX,
		BIG_WIN,
		LEVEL_UP,
		FLYING_SACK,
		SIDE_EXPERIENCE
	}
}
