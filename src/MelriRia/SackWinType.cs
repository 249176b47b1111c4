namespace MelriRia {
	// Sack offered on a spin: none, the small flying sack or the big diamond sack.
	public enum SackWinType {
		NONE,
		SMALL,
		BIG
	}
}
