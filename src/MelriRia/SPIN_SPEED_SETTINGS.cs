namespace MelriRia {
	// Reel speed chosen by the player.
	public enum SPIN_SPEED_SETTINGS {
		DEFAULT,
		QUICK
	}
}
