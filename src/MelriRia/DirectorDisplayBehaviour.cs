namespace MelriRia {
	/// <summary>
	/// How the spin director shows a result: normally, waiting for the line display (and delaying
	/// a losing spin), or quickly for auto spin.
	/// </summary>
	public enum DirectorDisplayBehaviour {
		NORMAL,
		WAIT_FOR_LINE_DISPLAY,
		WAIT_FOR_LINE_DISPLAY_DELAY_LOSE,
		AUTO_SPIN_DISPLAY
	}
}
