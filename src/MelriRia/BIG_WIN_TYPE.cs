namespace MelriRia {
	/// <summary>
	/// Rating of a spin's total win against its total bet, from none up to ultra.
	/// </summary>
	public enum BIG_WIN_TYPE {
		NONE,
		BIG_WIN,
		MEGA_WIN,
		ULTRA_WIN
	}
}
