namespace MelriRia
{
	/// <summary>
	/// The points of a spin's display sequence where the spin director can hold for pause keys.
	/// </summary>
	public enum ePauseSpotPosition
	{
		DISPLAY_WIN_START,
		AFTER_FIRST_LINE_DISPLAY,
		BEFORE_JACKPOT,
		BEFORE_BIG_WIN,
		BEFORE_LEVEL_UP,
		BEFORE_SCATTER,
		BEFORE_LINE_ITERATIONS,
		END_SPIN_ROUTINE,
		SIDE_EXPERIENCE_WIN,
		DISPLAY_WIN_START_CLASSIC,
		BEFORE_JACKPOT_CLASSIC,
		BEFORE_BIG_WIN_CLASSIC,
		BEFORE_LEVEL_UP_CLASSIC,
		BEFORE_END_SPIN_CLASSIC
	}
}
