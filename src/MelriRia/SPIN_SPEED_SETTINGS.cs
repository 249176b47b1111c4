namespace MelriRia {
	/// <summary>
	/// Reel speed chosen by the player.
	/// </summary>
	public enum SPIN_SPEED_SETTINGS {
		DEFAULT,
		QUICK
	}
}
